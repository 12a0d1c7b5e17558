/*
 * Shows one document's details and downloads its file. The service is resolved once in the
 * constructor. The download command fetches the content by the document's id and the user's
 * IdDipWeb, then passes the name and bytes to DownloadFileAsync. The whole call runs inside
 * RunAndHandleExceptionAsync with a localized error message.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Net.Http;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Documenti
{
    public class DocumentiDetailViewModel : MvvmFramework.ViewModel
    {
        private DocumentiService _documentiService;
        private Model.Documenti.DocumentiListItemModel _documento;

        public DocumentiDetailViewModel(Model.Documenti.DocumentiListItemModel documento)
        {
            Documento = documento;
            Title = Resources.LangRes.Details + " " + Resources.LangRes.Document;

            _documentiService = Resolver.Resolve<DocumentiService>();
        }

        public Model.Documenti.DocumentiListItemModel Documento
        {
            get { return _documento; }
            set { SetProperty(ref _documento, value); }
        }

        /// <summary>
        /// Each read of this getter builds a new Command. The lambda reads Documento only when it
        /// runs, so it always uses the document that is current at that moment.
        /// </summary>
        public Command DownloadDocumentoContentCmdAsync
        {
            get
            {
                return new Command(async () =>
                {
                    await RunAndHandleExceptionAsync(async () =>
                    {
                        await DownloadFileAsync(async () =>
                        {
                            // Documento must be non-null when the command runs, or this line
                            // throws inside the wrapped handler.
                            var fileContent = await _documentiService.GetFileContentByDocumentIdAsync(Documento.IDDocumento, User.IdDipWeb);
                            // The tuple carries the file name in Item1 and the raw bytes in Item2,
                            // which is the shape the DownloadFileAsync delegate returns.
                            return new Tuple<string, byte[]>(fileContent.FileName, fileContent.Content);
                        });
                    }, Resources.LangRes.AnErrorHasBeenOccurred);
                });
            }
        }
    }
}
