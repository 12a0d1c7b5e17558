using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// Attachment of a leave-of-absence case; FileContent is left empty in the plain list.
    /// </summary>
    public class LeaveOfAbsenceAttachmentDto
    {
        public Guid Id { get; set; }
        public string FileName { get; set; }
        public byte[] FileContent { get; set; }
    }
}
