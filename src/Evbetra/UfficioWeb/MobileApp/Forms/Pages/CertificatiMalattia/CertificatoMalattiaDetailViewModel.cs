/*
 * Displays one certificate item passed in from a list and lets the user download its attachment or
 * delete it. The constructor stores the item, resolves the service and starts a check whose result
 * lands in IsDeleteAllowed. Each command runs its service call inside RunAndHandleExceptionAsync,
 * and a completed delete raises CertificatoMalattiaDeleted.
 */
using System;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.CertificatiMalattia;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.CertificatiMalattia
{
    public class CertificatoMalattiaDetailViewModel : ViewModel
    {
        #region fields
        private CertificatiMalattiaService _certificatiMalattiaService;
        #endregion

        #region events
        public EventHandler CertificatoMalattiaDeleted { get; set; }
        #endregion

        #region ctor
        public CertificatoMalattiaDetailViewModel(CertificatoMalattiaListModel certificatoMalattia)
        {
            CertificatoMalattia = certificatoMalattia;
            _certificatiMalattiaService = Resolver.Resolve<CertificatiMalattiaService>();
            // Execute does not await the async lambda, so the constructor returns before the check
            // finishes and IsDeleteAllowed stays false until the result arrives.
            InitialLoadCmdAsync.Execute(null);
        }
        #endregion

        #region public properties

        private CertificatoMalattiaListModel _certificatoMalattia;
        public CertificatoMalattiaListModel CertificatoMalattia
        {
            get { return _certificatoMalattia; }
            set { SetProperty(ref _certificatoMalattia, value); }
        }

        private bool _isDeleteAllowed;
        public bool IsDeleteAllowed
        {
            get { return _isDeleteAllowed; }
            set { SetProperty(ref _isDeleteAllowed, value); }
        }
        #endregion

        #region commands
        /// <summary>
        /// Expression-bodied, so every access builds a new Command; the constructor is its only
        /// user here.
        /// </summary>
        private Command InitialLoadCmdAsync => new Command(async () =>
        {
            await RunAndHandleExceptionAsync(async () =>
            {
                IsDeleteAllowed = await _certificatiMalattiaService.CheckCertificatiMalattiaDeleteMinimumVersionAsync("");
            }, "");
        });

        /// <summary>
        /// DownloadFileAsync gets a factory that fetches the attachment by the current item's ID
        /// and returns its file name and bytes as a pair.
        /// </summary>
        public Command DownloadAttachmentCmdAsync => new Command(async () => await RunAndHandleExceptionAsync(async () =>
        {
            await DownloadFileAsync(async () =>
            {
                FileContentDto cmfile = await _certificatiMalattiaService.GetCertificatoMalattiaAllegatoById(CertificatoMalattia.ID);
                return new Tuple<string, byte[]>(cmfile.FileName, cmfile.Content);
            });
        }, ""));

        public Command DeleteCmdAsync => new Command(async () =>
        {
            // The delete runs only when the user picks Ok; Cancel leaves the item as it is.
            if (await Application.Current.MainPage.DisplayAlert(LangRes.Attention, LangRes.DoYouConfirmToDeleteThisItem, LangRes.Ok, LangRes.Cancel))
            {
                await RunAndHandleExceptionAsync(async () =>
                {
                    await _certificatiMalattiaService.DeleteCertificatoMalattia(CertificatoMalattia.ID);
                    // Reached only after the delete completes; if the service call throws, the
                    // event is skipped and the exception goes to RunAndHandleExceptionAsync.
                    CertificatoMalattiaDeleted?.Invoke(this, EventArgs.Empty);
                }, "");
            }          
        });
        #endregion
    }
}
