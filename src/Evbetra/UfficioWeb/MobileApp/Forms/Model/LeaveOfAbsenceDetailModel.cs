/*
 * Holds one case ready for a detail page: dates and state arrive as finished strings plus a
 * System.Drawing colour, and the attachments as an observable collection.
 */
using System.Collections.ObjectModel;

using Evbetra.UfficioWeb.MobileApp.Forms.Dto;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// Detail data for a leave-of-absence case, with texts already formatted by the caller.
    /// </summary>
    public class LeaveOfAbsenceDetailModel
    {
        public string LeaveOfAbsenceTypeDescription { get; set; }
        public string ValidityPeriodDescription { get; set; }
        public string AssistedFiscalCode { get; set; }
        public string EventDateDescription { get; set; }
        public string ActualRequestDateDescription { get; set; }
        public string Notes { get; set; }
        public string StateDescription { get; set; }
        public System.Drawing.Color StateColor { get; set; }
        public string ApprovalDateDescription { get; set; }
        /// <summary>
        /// The items are the DTOs themselves; when they come from the plain list, their FileContent
        /// is left empty.
        /// </summary>
        public ObservableCollection<LeaveOfAbsenceAttachmentDto> LeaveOfAbsenceAttachmentList { get; set; }
    }
}
