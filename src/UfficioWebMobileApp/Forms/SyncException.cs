using System;

namespace UfficioWebMobileApp.Forms
{
    /// <summary>
    /// Thrown when a call to the portal is refused or cannot be made; the message is shown to the user.
    /// </summary>
    public class SyncException : Exception
    {
        public SyncException(string message) : base(message)
        {
        }
    }
}
