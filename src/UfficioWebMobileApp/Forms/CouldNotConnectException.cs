using System;

namespace UfficioWebMobileApp.Forms
{
    /// <summary>
    /// Thrown when the portal answers a clock-in with a failure status.
    /// </summary>
    public class CouldNotConnectException : Exception
    {
        public CouldNotConnectException() : base("Non posso collegarmi al server per la sincronizzazione")
        {
        }
    }
}
