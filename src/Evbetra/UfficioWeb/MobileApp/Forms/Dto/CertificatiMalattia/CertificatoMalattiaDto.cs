/*
 * Describes one stored certificate; compared with AddCertificatoMalattiaDto it drops IDDipWeb and
 * the attachment bytes, keeping only NomeAllegato, and adds a non-nullable InsertDate.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto.CertificatiMalattia
{
    /// <summary>
    /// Medical certificate without its attachment.
    /// </summary>
    public class CertificatoMalattiaDto
    {
        public Guid ID { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime InsertDate { get; set; }
        public int? ProtocolNo { get; set; }
        public string Note { get; set; }
        public string NomeAllegato { get; set; }
    }
}
