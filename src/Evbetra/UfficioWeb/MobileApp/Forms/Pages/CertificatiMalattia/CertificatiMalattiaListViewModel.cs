/*
 * Loads the logged-in user's certificate records for the past year into a bindable list and opens
 * a modal page for adding one. The constructor resolves the service and starts the first load, and
 * the refresh command repeats that load on demand. When the modal's view model reports a save, the
 * modal is closed, the list is reloaded through the same Refresh method and a toast confirms the
 * result.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto.CertificatiMalattia;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.CertificatiMalattia;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.CertificatiMalattia;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

using CertificatiMalattiaService = Evbetra.UfficioWeb.MobileApp.Forms.Services.CertificatiMalattiaService;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.CertificatiMalattia
{
    public class CertificatiMalattiaListViewModel : ViewModel
    {
        private CertificatiMalattiaService _certificatiMalattiaService;
        private ObservableCollection<CertificatoMalattiaListModel> _certificatiMalattiaList;

        public CertificatiMalattiaListViewModel()
        {
            Title = LangRes.MedicalCertificates;

            _certificatiMalattiaService = Resolver.Resolve<CertificatiMalattiaService>();

            // Execute starts the async load without waiting for it, so the constructor returns
            // while CertificatiMalattiaList is still null.
            RefreshCmdAsync.Execute(null);
        }

        #region Public properties

        public ObservableCollection<CertificatoMalattiaListModel> CertificatiMalattiaList
        {
            get => _certificatiMalattiaList;
            set => SetProperty(ref _certificatiMalattiaList, value);
        }

        /// <summary>
        /// Each read of this property builds a new Command, and its async lambda runs
        /// fire-and-forget from the caller's point of view.
        /// </summary>
        public Command RefreshCmdAsync => new Command(async () => await Refresh());

        private async Task Refresh()
        {
            await RunAndHandleExceptionAsync(async () =>
            {
                // Get the certificati of the logged in user for the last year
                var lsCertificatiMalattia = await _certificatiMalattiaService.GetCertificatiMalattiaMetaDataByDip(User.IdDipWeb, DateTime.Today.AddYears(-1), DateTime.Today);

                // The whole collection is replaced rather than edited in place, so bindings see
                // one change per refresh; a null ProtocolNo becomes its type's default value.
                CertificatiMalattiaList = new ObservableCollection<CertificatoMalattiaListModel>(
                        lsCertificatiMalattia.Select(x => new CertificatoMalattiaListModel(x.ID, x.StartDate, x.EndDate,
                            x.InsertDate, x.ProtocolNo.GetValueOrDefault(), x.Note,x.NomeAllegato))
                        .ToList());
            }, "");
        }

        public Command NewCertificateCmdAsync => new Command(async () =>
        {
            //loading a modal page to create a certificato
            var certificatoMalattiaModal = new CertificatoMalattiaPage();

            //Get the viewmodel and attach the event to manage the save procedure
            var viewModel = (CertificatoMalattiaViewModel)certificatoMalattiaModal.BindingContext;

            // Subscribed before the page is pushed so no save is missed; the modal is popped first
            // so the reload and toast happen after it is gone.
            viewModel.CertificatoMalattiaSaved += async (s, e) =>
            {
                await Navigation.PopModalAsync();
                await Refresh();
                await Application.Current.MainPage.DisplayToastAsync(LangRes.OperationDoneSuccessfully, 3000);
            };

            await Navigation.PushModalAsync(new NavigationPage(certificatoMalattiaModal));
        });
        #endregion
    }
}
