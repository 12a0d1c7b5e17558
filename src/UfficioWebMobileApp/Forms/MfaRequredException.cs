/*
 * Thrown when login needs a second factor, and carries the token the server returned. The base
 * Exception is given no message.
 */
using System;

namespace UfficioWebMobileApp.Forms
{
    public class MfaRequredException : Exception
    {
        public string MfaToken { get; private set; }

        public MfaRequredException(string mfaToken)
        {
            MfaToken = mfaToken;
        }
    }
}
