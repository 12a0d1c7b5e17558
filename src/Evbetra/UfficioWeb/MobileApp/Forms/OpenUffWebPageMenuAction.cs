/*
 * Opens a menu entry's web page in the system browser, routing it through an access page that
 * receives the current username, a web-view token requested anew on each call, and the target page
 * as rurl.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public class OpenUffWebPageMenuAction
    {
        public async Task OpenUffWebPage(MainMenuItem item)
        {
            // A null item, or one without a page path, does nothing.
            if (item?.OpenUffWebPage!=null)
            {

                var sessionService = Resolver.Resolve<SessionService>();
                var proxy = Resolver.Resolve<UfficioWebProxy>();
                var settingsService = Resolver.Resolve<SettingsService>();

                var user = sessionService.GetCurrentUserInfo();

                var httpBaseUrl = settingsService.GetWebApiUrl();

                var accessToken = await proxy.GetAsync<string>("GetWebViewToken");

                var path = await proxy.GetMobileWebViewAccessPageRelativeUrlAsync();
                // Built as Web API base, a slash, the access-page path, then the URL-encoded
                // username and token, giving {base}/{path}?username=...&token=...
                var url = httpBaseUrl + "/" + path + $"?username={System.Web.HttpUtility.UrlEncode(user.Username)}&token={System.Web.HttpUtility.UrlEncode(accessToken)}";

                url += "&rurl=" + System.Web.HttpUtility.UrlEncode(item.OpenUffWebPage);

                await Browser.OpenAsync(url, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    PreferredToolbarColor = global::Xamarin.Essentials.ColorConverters.FromHex("#0288D1"),
                    PreferredControlColor = Color.White
                });

            }

        }

    }
}
