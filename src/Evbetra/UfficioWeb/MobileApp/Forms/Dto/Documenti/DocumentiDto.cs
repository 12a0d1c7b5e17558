/*
 * Lists one document without its content; it has both a numeric IDDocumento and an optional Guid
 * IDDocumentoWeb, and copies its folder's description beside IDCatDocumenti.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto.Documenti
{
    /// <summary>
    /// Published document without its content.
    /// </summary>
    public class DocumentiDto
    {
        public long IDDocumento { get; set; }
        public Guid? IDDocumentoWeb { get; set; }
        public int IDCatDocumenti { get; set; }
        public string CatDocumentiDescriz { get; set; }
        public string Descriz { get; set; }
        public string Note { get; set; }
        public long? IDRespWeb { get; set; }
        public string RespCognomeNome { get; set; }
        /// <summary>
        /// Not nullable: when unset it holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime UltimaModifica { get; set; }
    }
}
