/*
 * Shows a list of leave-of-absence records for the user to pick one, with the service formatting
 * each item's validity period and state color. A pick closes the modal page and then raises
 * LeaveOfAbsenceSelected with the record's id, so the caller subscribes to that event rather than
 * reading a result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence
{
    public class SelectLeaveOfAbsenceViewModel : ViewModel
    {
        private LeaveOfAbsenceService _leaveOfAbsenceService;
        public EventHandler<Guid> LeaveOfAbsenceSelected { get; set; }
        ObservableCollection<LeaveOfAbsenceListItem> _leaveOfAbsenceList;

        public SelectLeaveOfAbsenceViewModel(List<LeaveOfAbsenceDto> leaveOfAbsenceList)
        {
            // The title joins three localized strings, with the middle one lowercased.
            Title = $"{Resources.LangRes.Select} {Resources.LangRes.A_F.ToLower()} {Resources.LangRes.LeaveOfAbsence}:";
            // The service must be resolved before the projection below, which calls it for every
            // item.
            _leaveOfAbsenceService = Resolver.Resolve<LeaveOfAbsenceService>();
            // Each DTO needs both ValidityBegin and ValidityEnd set, because .Value throws
            // InvalidOperationException on a null date and the constructor fails.
            LeaveOfAbsenceList = new ObservableCollection<LeaveOfAbsenceListItem>(leaveOfAbsenceList.Select(x =>
            {
                return new LeaveOfAbsenceListItem
                {                   
                    Id = x.Id,
                    LeaveOfAbsenceTypeDescription= x.LeaveOfAbsenceTypeDescription,
                    ValidityPeriodDescription=_leaveOfAbsenceService.GetValidityPeriodDescription(x.ValidityBegin.Value, x.ValidityEnd.Value),
                    AssistedFiscalCode=x.AssistedFiscalCode,
                    AttachmentsNumber=x.AttachmentsNumber,
                    StateDescription=x.StateDescription,
                    StateColor = _leaveOfAbsenceService.GetStateColor(x.State)
                };
            }).ToList());            
            
        }

        public ObservableCollection<LeaveOfAbsenceListItem> LeaveOfAbsenceList
        {
            get { return _leaveOfAbsenceList; }
            set { SetProperty(ref _leaveOfAbsenceList, value, nameof(LeaveOfAbsenceList)); }
        }

        /// <summary>
        /// Each read of this property builds a new Command instance.
        /// </summary>
        public Command<Guid> LeaveOfAbsenceSelectedCmd
        {
            get
            {
                return new Command<Guid>(async (leaveOfAbsenceId) =>
                {
                    // The modal is popped first, so subscribers run after the page has closed;
                    // with no subscriber, the page just closes.
                    await Navigation.PopModalAsync();
                    LeaveOfAbsenceSelected?.Invoke(this, leaveOfAbsenceId);
                });
            }
        }
    }
}
