using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto.CertificatiMalattia
{
    /// <summary>
    /// New medical certificate with its attachment; both dates are null when no period is given.
    /// </summary>
    public class AddCertificatoMalattiaDto
    {
        public Guid ID { get; set; }
        public long IDDipWeb { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? ProtocolNo { get; set; }
        public string Note { get; set; }
        public string NomeAllegato { get; set; }
        public byte[] Allegato { get; set; }
    }
}
