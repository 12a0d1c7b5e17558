/*
 * Builds the list of the current user's authorization requests and handles undoing a request and
 * creating a leave of absence from a new one. LoadData fetches the requests, sorts them newest
 * first and keeps the raw DTOs in _ricAuthList, which the selection handler uses to find the
 * request to open. Each request is marked with a leave alert when its leave type has no leave
 * record of that type between three months ago and twelve months ahead. NewLeaveOfAbsence opens a
 * modal leave page and shows a toast when that page reports a save.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.RicAuth;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using UfficioWebMobile.Shared;
using UfficioWebMobileApp.Forms;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class RicAutViewModel : ListViewModel<RicAuthListItem>
    {
        RicAutService ricAutService;
        LeaveOfAbsenceService _leaveOfAbsenceService;
        DipService _dipService;
        ILogger<RicAutViewModel> _loggeer;
        IDisplayNotifications _displayNotifications;
        public RicAutViewModel(RicAutService ricAutService, 
            LeaveOfAbsenceService leaveOfAbsenceService, 
            DipService dipService,
            IDisplayNotifications displayNotifications,
            ILogger<RicAutViewModel> logger)
        {
            _loggeer = logger;
            this.ricAutService = ricAutService;
            _leaveOfAbsenceService = leaveOfAbsenceService;
            _dipService = dipService;
            _displayNotifications = displayNotifications;
            // First throws if no loaded request has the selected IDAuth, so selection works only
            // after LoadData has filled _ricAuthList with that item.
            SelectedItemChanged += (sender, e) =>
            {
                var detailB = new NavigationPage(new RicAutDetailPage(_ricAuthList.First(x => x.IDAuth == e.IDAuth)));
                Navigation.PushModalAsync(detailB);
            };
        }

        protected override async Task DeleteItem(RicAuthListItem item)
        {
            try
            {
                await ricAutService.UndoRicAut(item.IDAuth);
                // The list is reloaded only after the undo succeeds; if it fails, the exception
                // message is sent as an alert and the list stays unchanged.
                await Refresh();
            }
            catch (Exception ex)
            {
                MessagingCenter.Send(new MvvmDisplayAlertMessage { Message = ex.Message }, "MvvmDisplayAlertMessage");
            }

        }

        /// <summary>
        /// Null until LoadData first succeeds, then replaced on every load.
        /// </summary>
        List<PresRicAuthDto> _ricAuthList { get; set; }
        protected override async Task<ObservableCollection<RicAuthListItem>> LoadData()
        {
            try
            {
                var user = SessionService.GetCurrentUserInfo();
                IEnumerable<PresRicAuthDto> dipRicAut = await ricAutService.GetDipRicAuth(user.IdDipWeb, false);
                _ricAuthList = dipRicAut
                    .OrderByDescending(x => x.DataRichiesta)
                .ToList();
                var dip = await _dipService.GetDipInfo(User.IdDipWeb);
                // If no employee info comes back, leave types are requested for company id 0.
                var leaveOfAbsenceTypeList = await _leaveOfAbsenceService.GetActiveLeaveOfAbsenceTypesByAziAsync(dip?.IDAziWeb ?? 0);
                var leaveOfAbsenceList = await _leaveOfAbsenceService.GetLeaveOfAbsenceByDipAsync(user.IdDipWeb, DateTime.Today.AddMonths(-3), DateTime.Today.AddMonths(12));
                var r = new ObservableCollection<RicAuthListItem>();
                foreach (var item in _ricAuthList)
                {
                    var laeveOfAbsenceCount = 0;
                    var leaveOfAbsenceAlert = string.Empty;
                    // With no leave list, the count stays 0 and the alert text stays empty, but
                    // the visibility check below still runs.
                    if (leaveOfAbsenceList != null)
                    {
                        // Only records of the request's leave type with State 0 or above count, so
                        // records with a negative state still leave the alert possible.
                        laeveOfAbsenceCount = leaveOfAbsenceList.Count(x => x.LeaveOfAbsenceTypeId == item.LeaveOfAbsenceTypeId && x.State >= 0);
                        // If no active type matches, the description is null and the text ends
                        // right after the colon.
                        leaveOfAbsenceAlert = "Pratica di congedo necessaria: " + leaveOfAbsenceTypeList.FirstOrDefault(x => x.Id == item.LeaveOfAbsenceTypeId)?.Description; 
                    }
                    r.Add(new RicAuthListItem
                    {
                        IDAuth = item.IDAuth,
                        PresCauDescriz = item.PresCauDescriz,
                        Periodo = item.Periodo,
                        RichiestaRevocaDescription = item.DataRichiestaRevoca.HasValue ? LangRes.RevocationRequested : string.Empty,
                        IsRichiestaRevocaDescriptionVisible=item.DataRichiestaRevoca.HasValue && item.FlagApprovata!=-2,
                        FlagApprovata = item.FlagApprovata,
                        FlagImportata = item.FlagImportata,
                        IsLeaveOfAbsenceAlertVisible = GetIsLeaveOfAbsenceAlertVisible(item.LeaveOfAbsenceTypeId, item.FlagImportata, item.FlagRevocata, item.LivelloApprovazione, laeveOfAbsenceCount),
                        LeaveOfAbsenceAlert = leaveOfAbsenceAlert
                    });

                }
                return r;
            }
            catch (Exception ex)
            {
                // Only the message is logged; the empty collection returned below lets the page
                // show an empty list instead of failing.
                _loggeer.LogError(ex.Message);
                
                await _displayNotifications.DisplayToastAsync("Impossibile scaricare l'elenco delle richieste inserire");
                return new ObservableCollection<RicAuthListItem>();
            }

        }

        /// <summary>
        /// Null flags count as 0. Example: a request with a leave type, not imported, not revoked,
        /// approval level 0 and no matching leave record returns true; one matching record makes it
        /// false, as does level -1.
        /// </summary>
        private bool GetIsLeaveOfAbsenceAlertVisible(Guid? leaveOfAbsenceTypeId, short? flagImportata, short? flagRevocata, short? livelloApprovazione, int leaveOfAbsenceCount)
        {
            if ((flagImportata ?? 0) > 0) return false;
            if ((flagRevocata ?? 0) > 0) return false;
            if ((livelloApprovazione ?? 0) < 0) return false;
            if (leaveOfAbsenceTypeId == null) return false;
            return (leaveOfAbsenceCount == 0);
        }

        public void NewLeaveOfAbsence(object sender, EventArgs e)
        {
            // The cast throws unless the sender is a CreateNewRicViewModel; its dates and selected
            // cause prefill the leave page.
            var vm = (CreateNewRicViewModel)sender;
            DateTime? from = vm.DtFrom.Date;
            DateTime? to = vm.DtTo.Date;

            LeaveOfAbsence.LeaveOfAbsencePage createNewLeaveOfAbsencePage = new LeaveOfAbsence.LeaveOfAbsencePage(vm.SelectedPresCau.LeaveOfAbsenceTypeId, from, to);
            var createNewLeaveOfAbsenceViewModel = (LeaveOfAbsenceViewModel)createNewLeaveOfAbsencePage.BindingContext;
            // Subscribing here is what makes a save on the leave page raise the confirmation toast
            // below.
            createNewLeaveOfAbsenceViewModel.LeaveOfAbsenceSaved += OnLeaveOfAbsenceSaved;
            var modalPage = new NavigationPage(createNewLeaveOfAbsencePage);
            Application.Current.MainPage.Navigation.PushModalAsync(modalPage);
        }

        /// <summary>
        /// This is async void because it is an event handler, so callers cannot await the toast.
        /// </summary>
        protected async void OnLeaveOfAbsenceSaved(object sender, Guid leaveOfAbsenceId)
        {
            await _displayNotifications.DisplayToastAsync("Pratica inserita correttamente.");                
        }
    }
}
