/*
 * Describes one document folder row, computing its note, subfolder-count and document-count texts
 * and their visibility on each read from the stored values.
 */
using System;

using Evbetra.UfficioWeb.MobileApp.Forms.Resources;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.Documenti
{
    public class CatDocumentiListItemModel
    {
        public int IDCatDocumenti { get; set; }
        public string Descriz { get; set; }
        public string Note { get; set; }
        public bool IsNoteVisible { get { return !string.IsNullOrWhiteSpace(Note); } }
        public int? IDCatDocumentiPadre { get; set; }
        public int NumCatDocumenti { get; set; }
        /// <summary>
        /// With NumCatDocumenti 3 gives the LangRes.No text, '. ', the lowercased folders text and
        /// ': 3'; shown only for counts above zero.
        /// </summary>
        public string NumCatDocumentiDescription { get { return string.Format("{0}. {1}: {2}", LangRes.No, LangRes.Folders.ToLower(), NumCatDocumenti); } }
        public bool IsNumCatDocumentiVisible { get { return NumCatDocumenti > 0; } }
        public int NumDocumenti { get; set; }
        public string NumDocumentiDescription { get { return string.Format("{0}. {1}: {2}", LangRes.No, LangRes.Documents.ToLower(), NumDocumenti); } }
        public bool IsNumDocumentiVisible { get { return NumDocumenti > 0; } }
    }
}
