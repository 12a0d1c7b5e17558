/*
 * Settings screen where the user types or scans a web API address, which is checked against the
 * portal and stored, plus a version label with a hidden tap gesture that opens the log page.
 * OnAppearing fills the entry from the stored setting and wires the handlers. ScanQrCode only
 * fills the entry; SaveSettings is the one step that checks and saves the address.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        private SettingsService _settingsService;
        private UfficioWebMobileApp.Forms.IPlatformHelpers _platformHelpers;
        private Services.IDisplayNotifications _displayNotifications;
        /// <summary>
        /// Makes OnAppearing fill the entry and attach handlers only once, since later appearances
        /// would add duplicate tap and click handlers and overwrite unsaved text.
        /// </summary>
        private bool firstLoad = true;
        /// <summary>
        /// Kept in a field so taps on the version label add up across appearances.
        /// </summary>
        private int infoTappedCount = 0;
        public SettingsPage()
        {
            _settingsService = Resolver.Resolve<SettingsService>();
            _platformHelpers = Resolver.Resolve<UfficioWebMobileApp.Forms.IPlatformHelpers>();
            _displayNotifications = Resolver.Resolve<Services.IDisplayNotifications>();
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (firstLoad)
            {
                WebApiUrlEntry.Text = _settingsService.GetWebApiUrl();

                var qrCodeTapGesture = new TapGestureRecognizer();
                qrCodeTapGesture.Tapped += async (s, e) =>
                {
                    await ScanQrCode();
                };
                QrCodeImg.GestureRecognizers.Add(qrCodeTapGesture);

                SaveBtn.Clicked += async (sender, e) =>
                {
                    await SaveSettings();
                };

                VersionInfo.Text = "Evbetra Mobile App - " + _platformHelpers.GetAppVersion();
                VersionInfo.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => {
                    infoTappedCount += 1;
                    // The seventh tap opens the log page and resets the count, so seven more taps
                    // are needed to open it again.
                    if (infoTappedCount == 7)
                    {
                        infoTappedCount = 0; //reset count
                        Navigation.PushAsync(new LogViewPage());
                    }
                })});

                firstLoad = false;
            }
        }

        private async Task ScanQrCode()
        {
            try
            {
                string result = string.Empty;
                // A NullReferenceException from the platform scanner is rethrown so the outer
                // empty catch swallows it with no alert; any other exception shows an alert with
                // its message.
                try
                {
                    result = await _platformHelpers.ScanAsync();
                }
                catch (NullReferenceException)
                {
                    throw new NullReferenceException(); //catch exeptions arising in code of platform helpers that are not accessible
                }
                if (!string.IsNullOrEmpty(result))
                { 
                    WebApiUrlEntry.Text = result;
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception ex)
            {
                await _displayNotifications.DisplayAlert(string.Empty, "Non è possibile eseguire la scansione del qrcode. " + ex.Message, "OK");
            }
        }

        private async Task SaveSettings()
        {
            // Rejects null, empty or very short text, e.g. "ab" (length 2), before any network
            // call.
            if (string.IsNullOrEmpty(WebApiUrlEntry.Text) || WebApiUrlEntry.Text.Length < 3)
            {
                await _displayNotifications.DisplayAlert(string.Empty, "E' necessario inserire un indirizzo valido", "OK");
                return;
            }
            
            // The button stays disabled while the portal is queried, so a second save cannot start
            // meanwhile.
            SaveBtn.IsEnabled = false;
            LoadingIndicator.IsRunning = true;
            UfficioWebProxy portal = new UfficioWebProxy();
            var portalUrl = await portal.GetValidPortalUrl(this.WebApiUrlEntry.Text);
            LoadingIndicator.IsRunning = false;
            // An empty result means the address was not accepted; the entry is reset to the stored
            // URL so it shows what is actually saved.
            if (string.IsNullOrEmpty(portalUrl))
            {
                WebApiUrlEntry.Text = _settingsService.GetWebApiUrl();
                SaveBtn.IsEnabled = true;

                await _displayNotifications.DisplayAlert(string.Empty, "Indirizzo portale non valido", "OK");
            }
            else
            {
                // Saves the URL returned by the portal check, which may differ from the typed
                // text.
                _settingsService.SetWebApiUrl(portalUrl);
                    
                await _displayNotifications.DisplayToastAsync("Indirizzo portale valido");

                SaveBtn.IsEnabled = true;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Expects this page to sit two levels under a MasterDetailContainerPage; returning
            // true consumes the back press and opens the menu instead.
            MasterDetailContainerPage page = (MasterDetailContainerPage)Parent.Parent;
            page.IsPresented = true;
            return true;
        }
    }
}
