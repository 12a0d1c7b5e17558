using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;

namespace UfficioWebMobileApp.Forms
{
    /// <summary>
    /// Imported with "using static" so that callers write RestClientW.LoginAsync(...).
    /// </summary>
    public static class RestClient
    {
        public static RestClientWrapper RestClientW => Resolver.Resolve<RestClientWrapper>();
    }
}
