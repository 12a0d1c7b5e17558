/*
 * Holds one business trip as plain settable properties with no logic of its own; every field
 * except IDAct and TotImporti may be null.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// Business trip (expense list) as the portal sends it.
    /// </summary>
    public class ActDto
    {
        public Guid IDAct { get; set; }
        public string Stato { get; set; }
        public short? LivelloApprovazione { get; set; }
        public short? FlagCompilazione { get; set; }
        public short? FlagImportata { get; set; }
        public string Provenienza { get; set; }
        public string LuogoTrasferta { get; set; }
        public string Attivita { get; set; }
        public string NoteApprovazione { get; set; }
        public string PresCauDescriz { get; set; }
        public string PresCauDescrizBreve { get; set; }
        public DateTime? DataInizio { get; set; }
        public DateTime? DataFine { get; set; }
        /// <summary>
        /// Unlike the other amounts and dates this is not nullable, so it reads 0 rather than null
        /// when never set.
        /// </summary>
        public decimal TotImporti { get; set; }
        public string Periodo { get; set; }
    }
}
