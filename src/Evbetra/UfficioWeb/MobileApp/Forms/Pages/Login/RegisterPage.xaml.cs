/*
 * Each time this modal page appears, it loads the server's registration page into a web view in
 * mobile mode, using the Web API base URL from the settings service. The indicator shows while a
 * navigation is in progress and hides once it completes, and the back button pops the modal.
 */
using System;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // If the settings service cannot be resolved or its URL read, the error message is
            // shown as an alert instead of being rethrown.
            try
            {
                var settingsService = Resolver.Resolve<SettingsService>();
                RegisterWebView.Source = settingsService.GetWebApiUrl() + "/Identity/Account/Register?MobileMode=true";
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }

        }

        void RegisterWebView_Navigating(object sender, global::Xamarin.Forms.WebNavigatingEventArgs e)
        {
            RegisterIndicator.IsVisible = true;
            RegisterIndicator.IsRunning = true;
        }

        void RegisterWebView_Navigated(object sender, global::Xamarin.Forms.WebNavigatedEventArgs e)
        {
            RegisterIndicator.IsVisible = false;
            RegisterIndicator.IsRunning = false;
        }

        private void OnBackBtnClick(object sender, EventArgs args)
        {
            Navigation.PopModalAsync();
        }
    }
}
