namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// A downloaded file; Content travels as base64 in the JSON.
    /// </summary>
    public class FileContentDto
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }
}
