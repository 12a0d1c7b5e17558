/*
 * Holds one expense line as settable properties without logic; every field may be null, so a line
 * can lack its date, quantity, amount or document.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// One expense line of a business trip.
    /// </summary>
    public class ActSpeseDto
    {
        public DateTime? DataSpesa { get; set; }
        public string PresCauDescriz { get; set; }
        public string PresCauDescrizBreve { get; set; }
        public float? Qta { get; set; }
        public string AutomezzoDescriz { get; set; }
        public string AutomezzoTarga { get; set; }
        public decimal? Valore { get; set; }
        public string Note { get; set; }
        public Guid? DocumentID { get; set; }
    }
}
