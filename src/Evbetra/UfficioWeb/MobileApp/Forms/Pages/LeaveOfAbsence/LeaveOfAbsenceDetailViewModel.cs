/*
 * Loads one leave-of-absence record by id and exposes it to a page as a display model, a set of
 * visibility flags and a date caption, so the view can hide rows that have no data. The
 * constructor stores the id, resolves the service and platform helpers, and starts RefreshCmd.
 * RefreshCmd fetches the record and builds the model. It then derives each flag from whether the
 * matching text is empty, and finally fetches the attachments into the model's collection.
 * DownloadAttachmentCmd takes an attachment id, fetches that file's name and bytes from the same
 * service and hands them to DownloadFileAsync.
 */
using System;
using System.Linq;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using UfficioWebMobileApp.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence
{
    public class LeaveOfAbsenceDetailViewModel : MvvmFramework.ViewModel
    {

        /// <summary>
        /// Id of the record shown by this view model, fixed at construction and used by both
        /// fetches in RefreshCmd.
        /// </summary>
        private Guid _leaveOfAbsenceId;
        private LeaveOfAbsenceService _leaveOfAbsenceService;

        public LeaveOfAbsenceDetailViewModel(Guid leaveOfAbsenceId)
        {
            _leaveOfAbsenceId = leaveOfAbsenceId;
            // Both resolves must stay above the Execute call, because the command body reads the
            // service field and starts running before the constructor returns.
            _leaveOfAbsenceService = Resolver.Resolve<LeaveOfAbsenceService>();
            _platformHelpers = Resolver.Resolve<IPlatformHelpers>();
            RefreshCmd.Execute(null);
        }

        private IPlatformHelpers _platformHelpers;

        /// <summary>
        /// Stays null until the first refresh assigns a new model.
        /// </summary>
        private LeaveOfAbsenceDetailModel _currentLeaveOfAbsence;

        public LeaveOfAbsenceDetailModel CurrentLeaveOfAbsence
        {
            get { return _currentLeaveOfAbsence; }
            set
            {
                SetProperty(ref _currentLeaveOfAbsence, value);
            }
        }


        private bool _isApprovalDateVisible;

        public bool IsApprovalDateVisible
        {
            get { return _isApprovalDateVisible; }
            set
            {
                SetProperty(ref _isApprovalDateVisible, value);
            }
        }

        /// <summary>
        /// Caption for the approval date row, chosen on each refresh from the record's state.
        /// </summary>
        private string _approvalDateLblDescription;

        public string ApprovalDateLblDescription
        {
            get { return _approvalDateLblDescription; }
            set
            {
                SetProperty(ref _approvalDateLblDescription, value);
            }
        }


        private bool _isAssistedVisible;

        public bool IsAssistedVisible
        {
            get { return _isAssistedVisible; }
            set
            {
                SetProperty(ref _isAssistedVisible, value);
            }
        }

        private bool _isEventDateVisible;

        public bool IsEventDateVisible
        {
            get { return _isEventDateVisible; }
            set
            {
                SetProperty(ref _isEventDateVisible, value);
            }
        }

        private bool _isActualRequestDateVisible;

        public bool IsActualRequestDateVisible
        {
            get { return _isActualRequestDateVisible; }
            set
            {
                SetProperty(ref _isActualRequestDateVisible, value);
            }
        }

        private bool _isNotesVisible;

        public bool IsNotesVisible
        {
            get { return _isNotesVisible; }
            set
            {
                SetProperty(ref _isNotesVisible, value);
            }
        }


        private bool _isAttachmentsVisible;

        public bool IsAttachmentsVisible
        {
            get { return _isAttachmentsVisible; }
            set
            {
                SetProperty(ref _isAttachmentsVisible, value);
            }
        }


        /// <summary>
        /// The getter builds a new Command on each access, so each binding or call gets its own
        /// instance; the constructor runs it without awaiting, and the fields load after the
        /// constructor returns. A failure is logged and shown as a toast.
        /// </summary>
        public Command RefreshCmd => new Command(async () => await RunAndHandleExceptionAsync(async () =>
        {
            var leaveOfAbsence = await _leaveOfAbsenceService.GetLeaveOfAbsenceByIdAsync(_leaveOfAbsenceId);

            // Nullable dates become short date strings in the current culture, or the empty string
            // when absent; the flags below test those strings, so a null ApprovalDate gives an
            // empty ApprovalDateDescription and hides that row. The attachment collection is
            // created empty here so it exists before the second fetch fills it.
            CurrentLeaveOfAbsence = new LeaveOfAbsenceDetailModel
            {
                LeaveOfAbsenceTypeDescription = leaveOfAbsence.LeaveOfAbsenceTypeDescription,
                ValidityPeriodDescription = _leaveOfAbsenceService.GetValidityPeriodDescription(leaveOfAbsence.ValidityBegin.Value, leaveOfAbsence.ValidityEnd.Value),
                AssistedFiscalCode = leaveOfAbsence.AssistedFiscalCode,
                EventDateDescription = leaveOfAbsence.EventDate.HasValue ? leaveOfAbsence.EventDate.Value.ToShortDateString() : string.Empty,
                ActualRequestDateDescription = leaveOfAbsence.ActualRequestDate.HasValue ? leaveOfAbsence.ActualRequestDate.Value.ToShortDateString() : string.Empty,
                Notes = leaveOfAbsence.Notes,
                StateDescription = leaveOfAbsence.StateDescription,
                StateColor = _leaveOfAbsenceService.GetStateColor(leaveOfAbsence.State),
                ApprovalDateDescription = leaveOfAbsence.ApprovalDate.HasValue ? leaveOfAbsence.ApprovalDate.Value.ToShortDateString() : string.Empty,
                LeaveOfAbsenceAttachmentList = new System.Collections.ObjectModel.ObservableCollection<LeaveOfAbsenceAttachmentDto>()
            };

            // Each flag is true only when its text is neither null nor empty; for example, null
            // Notes leave IsNotesVisible false.
            IsAssistedVisible = !string.IsNullOrEmpty(CurrentLeaveOfAbsence.AssistedFiscalCode);
            IsEventDateVisible = !string.IsNullOrEmpty(CurrentLeaveOfAbsence.EventDateDescription);
            IsActualRequestDateVisible = !string.IsNullOrEmpty(CurrentLeaveOfAbsence.ActualRequestDateDescription);
            IsNotesVisible = !string.IsNullOrEmpty(CurrentLeaveOfAbsence.Notes);
            IsApprovalDateVisible = !string.IsNullOrEmpty(CurrentLeaveOfAbsence.ApprovalDateDescription);

            // State -1 is treated as a rejection, so the label names a rejection date; every other
            // state gets the approval caption.
            if (leaveOfAbsence.State == -1)
            {
                ApprovalDateLblDescription = "Data respingimento:";
            }
            else
            {
                ApprovalDateLblDescription = "Data approvazione:";
            }


            // Attachments are fetched only after the model is assigned, so the details are already
            // set while this second call is pending. Each Add on the ObservableCollection raises
            // its own change notification.
            var leaveOfAbsenceAttachments = await _leaveOfAbsenceService.GetLeaveOfAbsenceAttachmentsAsync(_leaveOfAbsenceId);
            foreach (var attachment in leaveOfAbsenceAttachments)
            {
                CurrentLeaveOfAbsence.LeaveOfAbsenceAttachmentList.Add(attachment);

            }


            // True when at least one attachment was added; an empty result leaves the attachments
            // section hidden.
            IsAttachmentsVisible = CurrentLeaveOfAbsence.LeaveOfAbsenceAttachmentList.Any();

        }, Resources.LangRes.AnErrorHasBeenOccurred));
        /// <summary>
        /// Like RefreshCmd, the getter builds a new command on each access. The command parameter
        /// is the id of the attachment to download, and the work runs inside the same exception
        /// wrapper as the refresh.
        /// </summary>
        public Command<Guid> DownloadAttachmentCmd => new Command<Guid>(async (id) =>
        {            
            await RunAndHandleExceptionAsync(async () => await DownloadFileAsync(async () => 
            {
                var attachment = await _leaveOfAbsenceService.GetLeaveOfAbsenceAttachmentContentByIdAsync(id);

                // The file name and raw bytes are packed into a tuple, which is the result shape
                // the DownloadFileAsync callback returns.
                return new Tuple<string, byte[]>(attachment.FileName, attachment.FileContent);

            }), "");

        });

    }
}
