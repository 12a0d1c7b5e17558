/*
 * One list row of a case, with formatted texts and two members derived from AssistedFiscalCode.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// List row for a leave-of-absence case.
    /// </summary>
    public class LeaveOfAbsenceListItem
    {
        public Guid Id { get; set; }
        public string LeaveOfAbsenceTypeDescription { get; set; }
        public string ValidityPeriodDescription { get; set; }
        public string AssistedFiscalCode { get; set; }
        /// <summary>
        /// Computed on each read; a null code yields just the prefix, which
        /// IsAssistedFiscalCodeVisible lets the view hide.
        /// </summary>
        public string AssistedFiscalCodeDescription => "Assistito: " + AssistedFiscalCode;
        /// <summary>
        /// A code made only of whitespace counts as absent.
        /// </summary>
        public bool IsAssistedFiscalCodeVisible => !string.IsNullOrWhiteSpace(AssistedFiscalCode);
        public int AttachmentsNumber { get; set; }
        public string StateDescription { get; set; }
        public System.Drawing.Color StateColor { get; set; }
    }
}
