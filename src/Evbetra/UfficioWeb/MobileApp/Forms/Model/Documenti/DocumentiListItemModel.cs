/*
 * Describes one document row, deriving category, note visibility and last-edit texts on each read
 * from the stored fields.
 */
using System;

using Evbetra.UfficioWeb.MobileApp.Forms.Resources;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.Documenti
{
    public class DocumentiListItemModel
    {
        public long IDDocumento { get; set; }
        public Guid? IDDocumentoWeb { get; set; }
        public int IDCatDocumenti { get; set; }
        public string CatDocumentiDescriz { get; set; }
        public string CatDocumentiDescription { get { return LangRes.Category + ": " + CatDocumentiDescriz; } }
        public string Descriz { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Whitespace-only notes count as absent.
        /// </summary>
        public bool IsNoteVisible { get { return !string.IsNullOrWhiteSpace(Note); } }
        public long? IDRespWeb { get; set; }
        public string RespCognomeNome { get; set; }
        public DateTime UltimaModifica { get; set; }
        /// <summary>
        /// Shows only the short date of UltimaModifica in the current culture; the time of day is
        /// dropped.
        /// </summary>
        public string UltimaModificaDescription { get { return LangRes.LastEdit + ": " + UltimaModifica.ToShortDateString(); } }
    }
}
