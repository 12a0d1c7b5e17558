/*
 * Shows a portal page in a web view, with a busy indicator during each navigation. Each time the
 * page appears it asks the portal for a token and builds the address from the web API base, the
 * access page's relative path, and the user name, token and target page as URL-encoded query
 * values. Any failure there is shown as an alert. The close button and the hardware back key both
 * go through Close.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    /// <summary>
    /// A portal page shown signed in, through the access page with a one-time token and the page
    /// as rurl. Pages that edit data (FlagApiUserPsw) raise ActListRequested when the user closes
    /// them, so the caller pops the modal and reloads; the others pop themselves.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExampleWebView : ContentPage
    {
        private readonly string _relativeUrl;
        private readonly bool _flagApiUserPsw;

        public event EventHandler ActListRequested;

        public ExampleWebView(string relativeUrl, bool FlagApiUserPsw)
        {
            InitializeComponent();
            _relativeUrl = relativeUrl;
            _flagApiUserPsw = FlagApiUserPsw;

            // The indicator shows at the start of every navigation of the web view, not only the
            // first load, and hides when that navigation ends.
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

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                ActInd.IsVisible = true;
                ActInd.IsRunning = true;

                var user = Resolver.Resolve<SessionService>().GetCurrentUserInfo();
                var proxy = Resolver.Resolve<UfficioWebProxy>();
                // A new token is requested on every appearance, so coming back to the page loads
                // it again with fresh values.
                var token = await proxy.GetAsync<string>("GetWebViewToken");

                FullWebView.Source = Resolver.Resolve<SettingsService>().GetWebApiUrl() + "/" + await proxy.GetMobileWebViewAccessPageRelativeUrlAsync()
                    + "?username=" + HttpUtility.UrlEncode(user.Username)
                    + "&token=" + HttpUtility.UrlEncode(token)
                    + "&rurl=" + HttpUtility.UrlEncode(_relativeUrl);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void Chiudi_Clicked(object sender, EventArgs e)
        {
            await Close();
        }

        protected override bool OnBackButtonPressed()
        {
            // Close is started without waiting for it, because this override must return at once.
            // Returning true stops the default back handling.
            _ = Close();
            return true;
        }

        private async Task Close()
        {
            // With no subscriber, even a page that edits data pops itself, so it can always be
            // closed.
            if (_flagApiUserPsw && ActListRequested != null)
                ActListRequested(this, EventArgs.Empty);
            else
                await Navigation.PopModalAsync();
        }
    }
}
