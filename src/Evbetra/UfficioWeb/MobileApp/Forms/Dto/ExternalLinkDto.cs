namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// Link to another application. Icon is an image (base64 in the JSON) or null for the default
    /// icon.
    /// </summary>
    public class ExternalLinkDto
    {
        public string DisplayText { get; set; }
        public string Url { get; set; }
        public string Notes { get; set; }
        public byte[] Icon { get; set; }
    }
}
