/*
 * Describes one leave-of-absence type: its texts, four yes/no flags and one three-way code about
 * the extra information a request carries.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// Leave-of-absence type. PartnerUsedDaysInformation: 0 hidden, above 0 shown, 2 required.
    /// </summary>
    public class LeaveOfAbsenceTypeDto
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public string Instructions { get; set; }
        public bool AssistedFiscalCodeRequired { get; set; }
        /// <summary>
        /// Worked values: 0 hides the field, 1 shows it as optional, 2 shows it and requires it.
        /// </summary>
        public int PartnerUsedDaysInformation { get; set; }
        public bool EventInformation { get; set; }
        public bool IsAttachmentRequired { get; set; }
        public bool IsManagedByCompany { get; set; }
    }
}
