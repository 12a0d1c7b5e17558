/*
 * Backs a screen listing the current user's leave-of-absence requests. The constructor resolves
 * two services and runs RefreshCmd. RefreshCmd first checks whether the "LEAVEABS" service is
 * active for the user, then rebuilds the list from one year before to one year after today, newest
 * validity start first. NewLeaveOfAbsenceCmd opens a modal creation page only when that check
 * passed. It also subscribes to the page's save event, so a save triggers another refresh and a
 * confirmation toast.
 */
using System;
using System.Collections.ObjectModel;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Xamarin.Forms;
using Serilog;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence
{
    public class LeaveOfAbsenceListViewModel : ViewModel
    {
        /// <summary>
        /// Written only by RefreshCmd, so it stays false until the first service check completes,
        /// and tapping "new" before then shows the toast instead of opening the page.
        /// </summary>
        private bool _isLeaveOfAbsenceManagementActive { get; set; }

        LeaveOfAbsenceService _leaveOfAbsenceService;
        DipService _dipService;

        public LeaveOfAbsenceListViewModel()
        {
            _leaveOfAbsenceService = Resolver.Resolve<LeaveOfAbsenceService>();
            _dipService = Resolver.Resolve<DipService>();
            LeaveOfAbsenceList = new ObservableCollection<LeaveOfAbsenceListItem>();

            // The command body is async and only runs up to its first await here; the finally
            // block inside RefreshCmd clears IsLoadingData once loading is done.
            IsLoadingData = true;
            RefreshCmd.Execute(null);
        }

        private ObservableCollection<LeaveOfAbsenceListItem> _leaveOfAbsenceList;
        public ObservableCollection<LeaveOfAbsenceListItem> LeaveOfAbsenceList
        {
            get
            {
                return _leaveOfAbsenceList;
            }
            set
            {
                SetProperty(ref _leaveOfAbsenceList, value);
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command instance.
        /// </summary>
        public Command NewLeaveOfAbsenceCmd
        {
            get
            {
                return new Command(async () =>
                {
                    if (_isLeaveOfAbsenceManagementActive)
                    {
                        var leaveOfAbsencePage = new LeaveOfAbsencePage();
                        var viewModel = (LeaveOfAbsenceViewModel)leaveOfAbsencePage.BindingContext;
                        // Links the child view model's save event back to this list so a
                        // successful save reloads it.
                        viewModel.LeaveOfAbsenceSaved += OnLeaveOfAbsenceSaved;
                        await Navigation.PushModalAsync(new NavigationPage(leaveOfAbsencePage));
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayToastAsync("L'inserimento di una Pratica può avvenire soltanto contestualmente ad una Richiesta di autorizzazione", 3000);
                    }
                });
            }
        }

        public Command RefreshCmd
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        IsLoadingData = true;

                        // The check runs before the list is touched, so if it throws, the old
                        // items stay and the flag keeps its previous value.
                        _isLeaveOfAbsenceManagementActive = await _dipService.IsActiveServiceForDip(User.IdDipWeb, "LEAVEABS");

                        // Clearing and refilling the same ObservableCollection lets bound views
                        // update without replacing the LeaveOfAbsenceList property.
                        LeaveOfAbsenceList.Clear();
                        foreach (var dto in (await _leaveOfAbsenceService.GetLeaveOfAbsenceByDipAsync(User.IdDipWeb, DateTime.Today.AddYears(-1), DateTime.Today.AddYears(1))).OrderByDescending(x => x.ValidityBegin).ToList())
                        {
                            // ValidityBegin and ValidityEnd are read with Value, so an item
                            // missing either date throws into the catch below, leaving the items
                            // added before it in the list.
                            LeaveOfAbsenceList.Add(
                                        new LeaveOfAbsenceListItem()
                                        {
                                            Id = dto.Id,
                                            LeaveOfAbsenceTypeDescription = dto.LeaveOfAbsenceTypeDescription,
                                            ValidityPeriodDescription = _leaveOfAbsenceService.GetValidityPeriodDescription(dto.ValidityBegin.Value, dto.ValidityEnd.Value),
                                            AssistedFiscalCode = dto.AssistedFiscalCode,
                                            AttachmentsNumber = dto.AttachmentsNumber,
                                            StateDescription = dto.StateDescription,
                                            StateColor = _leaveOfAbsenceService.GetStateColor(dto.State)
                                        });


                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, $"Errore durante l'ottenimento delle Pratiche di congedo");
                        await Application.Current.MainPage.DisplayToastAsync("Errore durante l'ottenimento delle Pratiche di congedo", 3000);
                    }
                    finally
                    {
                        IsLoadingData = false;
                    }
                });
            }
        }

        /// <summary>
        /// Execute does not wait for the async refresh, so this toast appears while the list may
        /// still be reloading.
        /// </summary>
        protected async void OnLeaveOfAbsenceSaved(object sender, Guid leaveOfAbsenceId)
        {
            RefreshCmd.Execute(null);
            await Application.Current.MainPage.DisplayToastAsync("Pratica inserita correttamente.", 3000);
        }

    }
}
