using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// One day of the attendance card. TipoFest "F" or "P" marks a holiday; MinutiSTR is the
    /// overtime detected.
    /// </summary>
    public class PresCartWebGGDto
    {
        public long IDDipWeb { get; set; }
        public DateTime PresGGData { get; set; }
        public float? OreTEO { get; set; }
        public int? MinutiTEO { get; set; }
        public string TipoFest { get; set; }
        public int? MinutiSTR { get; set; }
    }
}
