using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// A file picked on the device, waiting to be uploaded.
    /// </summary>
    public class AttachmentModel
    {
        public Guid Id { get; set; }
        public string FileName { get; set; }
        public byte[] FileContent { get; set; }
    }
}
