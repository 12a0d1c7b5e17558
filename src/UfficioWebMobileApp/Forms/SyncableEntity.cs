using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using LiteDB;
using System;

namespace UfficioWebMobileApp.Forms
{
    /// <summary>
    /// Base class for records edited on the device and synchronised with the server.
    /// </summary>
    public class SyncableEntity : ViewModelBase
    {
        public int LocalId { get; set; }

        // Match the server side TimeStamp of the database
        public string ServerVersion { get; set; }

        // Tells when record was created locally (in the device)
        public DateTime CreateDateTime { get; set; }

        // Tells when record was last updated locally(in the device)
        public DateTime LastUpdateDateTime { get; set; }
    }
}
