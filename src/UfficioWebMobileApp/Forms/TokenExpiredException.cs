/*
 * Signals an expired access token, which RestClientWrapper catches to refresh login and retry
 * once.
 */
using System;

namespace UfficioWebMobileApp.Forms
{
    public class TokenExpiredException : Exception
    {
        public TokenExpiredException()
        {
        }
    }
}
