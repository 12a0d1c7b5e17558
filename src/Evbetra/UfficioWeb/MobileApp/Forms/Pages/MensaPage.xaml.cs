/*
 * Loads a server web page into the full-screen web view and keeps a busy indicator in step with
 * its navigation. Each time the page appears, it builds a sign-in URL from the configured API
 * base, the current user's name, a token fetched from the proxy, and a return path picked by the
 * server's API version. The back button opens the side menu instead of leaving the page.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Web;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MensaPage : ContentPage
    {       

        public MensaPage()
        {
            InitializeComponent();

            // These handlers run for every navigation inside the web view, including link clicks,
            // not only for the first load.
            FullWebView.Navigating += (sender, e) =>
            {
                ActInd.IsVisible = true;
                ActInd.IsRunning = true;
            };

            FullWebView.Navigated += (sender, e) =>
            {
                ActInd.IsVisible = false;
                ActInd.IsRunning = false;
            };
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The indicator is shown before the awaited proxy calls, and the Navigated handler
                // hides it once the page loads.
                ActInd.IsVisible = true;
                ActInd.IsRunning = true;

                var sessionservice = Resolver.Resolve<SessionService>();
                var ufficiowebproxy = Resolver.Resolve<UfficioWebProxy>();
                var settingsservice = Resolver.Resolve<SettingsService>();


                var user = sessionservice.GetCurrentUserInfo();
                var apibaseuri = settingsservice.GetWebApiUrl();
                var token = await ufficiowebproxy.GetAsync<string>("GetWebViewToken");

                // Example result: base/accessPage?username=u&token=t, with both values URL-encoded
                // so special characters can't break the query.
                apibaseuri = apibaseuri + @"/" + await ufficiowebproxy.GetMobileWebViewAccessPageRelativeUrlAsync() + "?username=" + HttpUtility.UrlEncode(user.Username) + "&token=" + HttpUtility.UrlEncode(token);
                var rurl = string.Empty;
                if (await ufficiowebproxy.CheckMinimumApiVersion("1.140.0", ""))
                {
                    rurl = @"Dipendente/LoginMensa";
                }
                else
                {
                    rurl = @"dipendente/PrenotazioneMensa.aspx";

                }
                // The return path and its "?Mobile=true" are encoded together, so Mobile travels
                // inside the rurl value rather than as a separate top-level parameter.
                apibaseuri = apibaseuri +
                                "&rurl=" +
                                HttpUtility.UrlEncode(rurl + "?Mobile=true");
                FullWebView.Source = apibaseuri;
            }
            catch (Exception ex)
            {

                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Returning true consumes the back press, so the page is not popped; the grandparent
        /// container shows its menu instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage)this.Parent.Parent).IsPresented = true;
            return true;
        }
    }
}
