/*
 * Shows one business trip act with its expense attachments, and lets the user delete the act or
 * download an attachment. The constructor starts the load, which fills CurrentAct, ActSpeseList
 * and IsTotImportiVisible through SetProperty so bound views refresh. Each command runs its
 * service calls inside RunAndHandleExceptionAsync. ActDeleted tells listeners which act id was
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Act;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Act
{
    public class ActDetailViewModel : ViewModel
    {
        private ActService _actService;
        private ActDetailModel _currentAct;
        private ObservableCollection<ActSpeseModel> _actSpeseList;
        private bool _isTotImportiVisible = false;
        /// <summary>
        /// Subscribers receive the id of the act once its deletion has completed.
        /// </summary>
        public EventHandler<Guid> ActDeleted { get; set; }

        public ActDetailViewModel(Guid idAct)
        {
            Title = $"{LangRes.Details} {LangRes.BusinessTrip}";
            _actService = Resolver.Resolve<ActService>();
            // Execute does not await the async body, so the properties are filled in later, after
            // construction returns.
            LoadDataCmdAsync.Execute(idAct);
        }

        /// <summary>
        /// Each read of this property returns a new Command instance.
        /// </summary>
        public Command<Guid> LoadDataCmdAsync => new Command<Guid>(async idAct =>
        {
            await RunAndHandleExceptionAsync(async () =>
            {
                IEnumerable<ActSpeseDto> actSpeseData = await _actService.GetActSpeseByActAsync(idAct);
                ActDto act = await _actService.GetActByIdAsync(idAct);
                // CurrentAct must be set before the list is built, because every ActSpeseModel is
                // given CurrentAct.IsDataSpesaVisible.
                CurrentAct = new ActDetailModel(act);
                ActSpeseList = new ObservableCollection<ActSpeseModel>(actSpeseData.Select(x => new ActSpeseModel(x, CurrentAct.IsDataSpesaVisible)).ToList());
                // Totals are shown only for two or more attachments: one attachment gives false,
                // and two give true.
                IsTotImportiVisible = actSpeseData.Count() > 1;
            });
        });

        public ActDetailModel CurrentAct
        {
            get { return _currentAct; }
            set { SetProperty(ref _currentAct, value); }
        }

        /// <summary>
        /// Importi allegati
        /// </summary>
        public ObservableCollection<ActSpeseModel> ActSpeseList
        {
            get { return _actSpeseList; }
            set { SetProperty(ref _actSpeseList, value); }
        }

        /// <summary>
        /// indica se mostrare le totalizzazioni importi allegati
        /// visibile solo se ci sono 2 o più allegati
        /// </summary>
        public bool IsTotImportiVisible
        {
            get { return _isTotImportiVisible; }
            set { SetProperty(ref _isTotImportiVisible, value); }
        }

        public Command DeleteCmdAsync => new Command(async () =>
        {
            // The rest runs only when the user confirms with Ok; Cancel leaves the act unchanged.
            if (await App.Current.MainPage.DisplayAlert(LangRes.Attention, LangRes.DoYouConfirmToDeleteThisItem, LangRes.Ok, LangRes.Cancel))
            {
                await RunAndHandleExceptionAsync(async () =>
                {
                    await _actService.DeleteActAsync(CurrentAct.IDAct);
                    // This is reached only if DeleteActAsync finished without throwing.
                    ActDeleted.Invoke(this, CurrentAct.IDAct);
                });
            }
        });

        public Command<Guid> DownloadAttachmentCmdAsync => new Command<Guid>(async documentId =>
        {
            await RunAndHandleExceptionAsync(async () =>
            {
                await DownloadFileAsync(async () =>
                {
                    // DownloadFileAsync gets the file name and raw bytes from this delegate as a
                    // Tuple.
                    var fileContent = await _actService.GetFileContentByDocumentIdAsync(documentId);
                    return new Tuple<string, byte[]>(fileContent.FileName, fileContent.Content);
                });
            });
        });

    }
}
