using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    /// <summary>
    /// Command for to send request for assenza per malattia figlio oppure per permesso legge 104.
    /// </summary>
    public class AddLeaveOfAbsenceByDip
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public AddLeaveOfAbsenceByDip()
        {

        }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="id"><see cref="Id"/></param>
        /// <param name="iDDipWeb"><see cref="IDDipWeb"/></param>
        /// <param name="leaveOfAbsenceTypeId"><see cref="LeaveOfAbsenceTypeId"/></param>
        /// <param name="validityBegin"><see cref="ValidityBegin"/></param>
        /// <param name="validityEnd"><see cref="ValidityEnd"/></param>
        /// <param name="assistedFiscalCode"><see cref="AssistedFiscalCode"/></param>
        /// <param name="partnerUsedDays"><see cref="PartnerUsedDays"/></param>
        /// <param name="eventDate"><see cref="EventDate"/></param>
        /// <param name="actualRequestDate"><see cref="ActualRequestDate"/></param>
        /// <param name="notes"><see cref="Notes"/></param>
        public AddLeaveOfAbsenceByDip(Guid id, long iDDipWeb, Guid leaveOfAbsenceTypeId, DateTime validityBegin, DateTime validityEnd, string? assistedFiscalCode, decimal? partnerUsedDays, DateTime? eventDate, DateTime? actualRequestDate, string? notes)
        {
            // Only the law 104 fields and the fiscal code are nullable; ValidityBegin and
            // ValidityEnd are stored unchecked, so an end before the begin passes through.
            Id = id;
            IDDipWeb = iDDipWeb;
            LeaveOfAbsenceTypeId = leaveOfAbsenceTypeId;
            ValidityBegin = validityBegin;
            ValidityEnd = validityEnd;
            AssistedFiscalCode = assistedFiscalCode;
            // A decimal, so fractional days such as 1.5 are allowed.
            PartnerUsedDays = partnerUsedDays;
            EventDate = eventDate;
            ActualRequestDate = actualRequestDate;
            // The caller-supplied Id is what AddLeaveOfAbsenceAttachment and ForwardRicAuthByDip
            // refer to as LeaveOfAbsenceId, so it must be set before those are sent.
            Notes = notes;
        }

        /// <summary>
        /// Database generated unique id.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// Type of leave of absence.
        /// </summary>
        public Guid LeaveOfAbsenceTypeId { get; set; }
        /// <summary>
        /// Data inizio valitidity.
        /// </summary>
        public DateTime ValidityBegin { get; set; }
        /// <summary>
        /// Data fine valitidity.
        /// </summary>
        public DateTime ValidityEnd { get; set; }
        /// <summary>
        /// Child fiscal number.
        /// </summary>
        public string? AssistedFiscalCode { get; set; }
        /// <summary>
        /// Partner used days for law 104.
        /// </summary>
        public decimal? PartnerUsedDays { get; set; }
        /// <summary>
        /// Date of the fact for law 104.
        /// </summary>
        public DateTime? EventDate { get; set; }
        /// <summary>
        /// Date of the request for law 104.
        /// </summary>
        public DateTime? ActualRequestDate { get; set; }
        /// <summary>
        /// Note.
        /// </summary>
        public string? Notes { get; set; }
    }
}
