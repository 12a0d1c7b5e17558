/*
 * Loads a server-side approval page into a WebView each time the page appears or the refresh
 * button is tapped. The URL is built from the configured base address, a relative path supplied by
 * the server, the user name and a fresh token. The activity indicator runs while the URL is built
 * and during each WebView navigation.
 */
using System;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Xamarin.Forms;
using UfficioWebMobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using System.Web;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.RicAut
{
    public partial class ApproveRicAuthPage : ContentPage
    {
        public ApproveRicAuthPage()
        {
            InitializeComponent();
            // Navigating and Navigated also fire for links followed inside the loaded page, so the
            // indicator tracks every navigation and not only the initial load.
            FullWebView.Navigating += (object sender, WebNavigatingEventArgs e) =>
            {
                ActInd.IsVisible = true;
                ActInd.IsRunning = true;
            };

            FullWebView.Navigated += (object sender, WebNavigatedEventArgs e) =>
            {
                ActInd.IsVisible = false;
                ActInd.IsRunning = false;
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            LoadWebPage();
        }

        private void AggiornaBnt_Clicked(object sender, EventArgs e)
        {
            LoadWebPage();
        }

        async void LoadWebPage()
        {
            try
            {
                ActInd.IsVisible = true;
                ActInd.IsRunning = true;
                var session = Resolver.Resolve<SessionService>();
                UfficioWebProxy proxy = Resolver.Resolve<UfficioWebProxy>();
                var settings = Resolver.Resolve<SettingsService>();
                var user = session.GetCurrentUserInfo();
                string apibaseuri = settings.GetWebApiUrl();
                string token = await proxy.GetAsync<string>("GetWebViewToken");
                // Example: a base X gives X/<path>?username=...&token=...; both values are
                // URL-encoded, so a space or an & in them cannot split the query string.
                apibaseuri = apibaseuri + "/" + (await proxy.GetMobileWebViewAccessPageRelativeUrlAsync())
                    + "?username=" + HttpUtility.UrlEncode(user.Username)
                    + "&token=" + HttpUtility.UrlEncode(token);
                //Release 4.1: redirect to our web page after process 
                apibaseuri += "&rurl=" + HttpUtility.UrlEncode("Responsabile/RespPendingApprMobile");
                FullWebView.Source = apibaseuri;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Opens the side menu of the enclosing container instead of navigating back, and returning
        /// true consumes the back press. This relies on the page sitting two levels below a
        /// MasterDetailContainerPage.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage)this.Parent.Parent).IsPresented = true;
            return true;
        }
    }
}
