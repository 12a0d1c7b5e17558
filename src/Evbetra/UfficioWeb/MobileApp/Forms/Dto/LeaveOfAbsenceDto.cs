/*
 * Carries one leave-of-absence case: its type as both Id and description, its dates as optional
 * values, and a count of attachments rather than the files.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// Leave-of-absence case. State: -1 rejected, 1 approved, anything else pending.
    /// </summary>
    public class LeaveOfAbsenceDto
    {
        public Guid Id { get; set; }
        public Guid LeaveOfAbsenceTypeId { get; set; }
        public string LeaveOfAbsenceTypeDescription { get; set; }
        public DateTime? ValidityBegin { get; set; }
        public DateTime? ValidityEnd { get; set; }
        public string AssistedFiscalCode { get; set; }
        public int AttachmentsNumber { get; set; }
        /// <summary>
        /// Only -1 and 1 have a meaning of their own; any other number, including 0 or 2, counts as
        /// pending.
        /// </summary>
        public int State { get; set; }
        public string StateDescription { get; set; }
        public DateTime? EventDate { get; set; }
        public DateTime? ActualRequestDate { get; set; }
        public string Notes { get; set; }
        public DateTime? ApprovalDate { get; set; }
    }
}
