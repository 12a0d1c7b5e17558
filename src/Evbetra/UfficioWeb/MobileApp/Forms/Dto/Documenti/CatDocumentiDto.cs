namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto.Documenti
{
    /// <summary>
    /// Document folder; a null or 0 parent marks a top-level folder.
    /// </summary>
    public class CatDocumentiDto
    {
        public int IDCatDocumenti { get; set; }
        public string Descriz { get; set; }
        public string Note { get; set; }
        public int? IDCatDocumentiPadre { get; set; }
    }
}
