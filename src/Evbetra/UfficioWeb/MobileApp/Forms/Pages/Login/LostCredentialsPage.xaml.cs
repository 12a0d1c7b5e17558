/*
 * Shows the server's lost-credentials web page, in mobile mode, inside a web view on a modal page.
 * The address is rebuilt each time the page appears, from the Web API base URL that the settings
 * service returns. The web view's navigation events turn a busy indicator on and off, and the back
 * button closes the modal.
 */
using System;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LostCredentialsPage : ContentPage
    {
        public LostCredentialsPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // If resolving the service or reading its URL throws, the page stays up and the
            // exception message is shown as an alert.
            try
            {
                var settingsService = Resolver.Resolve<SettingsService>();
                LostCredentialsWebView.Source = settingsService.GetWebApiUrl() + "/Identity/Account/LostCredentials?MobileMode=true";
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK"); 
            }
          
        }      

        void LostCredentialsWebView_Navigating(object sender, global::Xamarin.Forms.WebNavigatingEventArgs e)
        {
            LostCredentialsIndicator.IsVisible = true;
            LostCredentialsIndicator.IsRunning = true;
        }

        void LostCredentialsWebView_Navigated(object sender, global::Xamarin.Forms.WebNavigatedEventArgs e)
        {
            LostCredentialsIndicator.IsVisible = false;
            LostCredentialsIndicator.IsRunning = false;
        }

        private void OnBackBtnClick(object sender, EventArgs args)
        {
            // The returned task is not awaited, so this handler returns before the modal has
            // finished closing.
            Navigation.PopModalAsync();
        }

    }

    
}
