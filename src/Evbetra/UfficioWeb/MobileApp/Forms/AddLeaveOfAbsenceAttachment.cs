using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    /// <summary>
    /// Command for add file attachment.
    /// </summary>
    public class AddLeaveOfAbsenceAttachment
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public AddLeaveOfAbsenceAttachment()
        {

        }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="id"><see cref="Id"/></param>
        /// <param name="leaveOfAbsenceId"><see cref="LeaveOfAbsenceId"/></param>
        /// <param name="fileName"><see cref="FileName"/></param>
        /// <param name="fileContent"><see cref="FileContent"/></param>
        public AddLeaveOfAbsenceAttachment(Guid id, Guid leaveOfAbsenceId, string? fileName, byte[]? fileContent)
        {
            // Name and content may each be null; the whole file content is held in memory in the
            // command.
            Id = id;
            LeaveOfAbsenceId = leaveOfAbsenceId;
            FileName = fileName;
            // The array is stored by reference, so changing it after construction changes what is
            // sent.
            FileContent = fileContent;
        }

        /// <summary>
        /// Database generated unique id.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Leave of absence id.
        /// </summary>
        public Guid LeaveOfAbsenceId { get; set; }
        /// <summary>
        /// File name.
        /// </summary>
        public string? FileName { get; set; }
        /// <summary>
        /// File content.
        /// </summary>
        public byte[]? FileContent { get; set; }
    }
}
