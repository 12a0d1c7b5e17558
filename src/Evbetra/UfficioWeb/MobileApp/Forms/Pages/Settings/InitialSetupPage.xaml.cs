/*
 * Lets the user set the portal address, either typed or read from a QR code, and saves it only
 * after the proxy confirms it. In wizard mode the cancel button is hidden and the hardware back
 * button is consumed, so the page can only be left by saving a valid address. Otherwise the entry
 * starts with the stored address, and cancel pops the modal without saving. Saving stores the URL
 * the proxy returns, not the typed text.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Net.Cache;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitialSetupPage : ContentPage
    {
        SettingsService _settingsService = null;
        bool _showAsWizard = false;
        UfficioWebMobileApp.Forms.IPlatformHelpers _platformHelpers = null;
        public InitialSetupPage(bool showAsWizard)
        {
            _showAsWizard = showAsWizard;
            _settingsService = Helpers.Resolver.Resolve<SettingsService>();
            _platformHelpers = Helpers.Resolver.Resolve<UfficioWebMobileApp.Forms.IPlatformHelpers>();
            InitializeComponent();
            wireEvents();
            style();

            // The entry is cleared first so wizard mode starts empty. OnAppearing repeats this
            // visibility and text setup each time the page is shown.
            EntryWebApiUrl.Text = "";
            if (_showAsWizard)
            {
                ButtonAnnullaSettings.IsVisible = false;
            }
            else
            {
                EntryWebApiUrl.Text = _settingsService.GetWebApiUrl();
            }
        }
        
        /// <summary>
        /// Counts taps on the version info for the lifetime of the page; see VersionInfo_Clicked.
        /// </summary>
        int ClickCount = 0;

        private void wireEvents()
        {
            ButtonSalvaSettings.Clicked += async (object sender, EventArgs e) => await salvaSettings();
            ButtonAnnullaSettings.Clicked += async (object sender, EventArgs e) => await annullaModifiche();
            var qrCodeGesture = new TapGestureRecognizer();
            qrCodeGesture.Tapped += async (s, e) => await scanQrCode();
            ImageButtonQrCode.GestureRecognizers.Add(qrCodeGesture);
            // Pressing return in the address entry moves focus to the save button rather than
            // saving directly.
            EntryWebApiUrl.Completed += Entry_Completed;
        }

        private void Entry_Completed(object sender, EventArgs e)
        {
            ButtonSalvaSettings.Focus();
        }

        private void style()
        {
            LogoImage.Source = "loginImage.png";
            ImageButtonQrCode.Source = "qrcode.png";
            ImageButtonQrCode.WidthRequest = ImageButtonQrCode.HeightRequest = DeviceHelper.OnPlatform<int>(50, 50, 80);
            ButtonAnnullaSettings.Style = Styles.ButtonStyleCancel;
            ButtonSalvaSettings.Style = Styles.ButtonStyle;
            LabelWebApiUrl.FontSize = DeviceHelper.OnPlatform<int>(20, 20, 26);
        }

        async Task scanQrCode()
        {
            try
            {
                string text = null;
                // A NullReferenceException from the scan is rethrown, so the outer handler ends
                // the scan silently. Any other error is shown to the user in an alert.
                try
                {
                    text = await _platformHelpers.ScanAsync();
                }
                catch (System.NullReferenceException)
                {
                    throw new System.NullReferenceException();
                }
                // A blank result leaves the current address unchanged.
                if (!string.IsNullOrWhiteSpace(text))
                {
                    EntryWebApiUrl.Text = text;
                }
            }
            catch (System.NullReferenceException)
            {
                //no nothing
            }
            catch (Exception ex)
            {
                await DisplayAlert("", "Non è possibile eseguire la scansione del qrcode. " + ex.Message, "OK");
            }
        }

        void changeBackgroundColor()
        {
            // repeat keeps the animation going only while repeatCount < 1. Starting at 3, it
            // returns false, so the 750 ms animation (one frame every 16 ms) runs once. The else
            // branch then fades the QR button background from black (val 0) to white (val 1).
            int repeatCount = 3;
            this.Animate("Animation",
                            new Animation(
                                val =>
                                {
                                    if (repeatCount == 0)
                                        ImageButtonQrCode.BackgroundColor = Color.FromRgb(1 - val, 1 - val, 1 - val);
                                    else
                                        ImageButtonQrCode.BackgroundColor = Color.FromRgb(val, val, val);
                                },
                            start: 0.0,
                            end: 1.0), 16, 250 * 3,
                            finished: (val, b) =>
                            {
                                repeatCount++;
                            },
                            repeat: () => repeatCount < 1
                        );
        }

        protected override async void OnAppearing()
        {
            LabelWebApiUrl.Text = "Indirizzo Ufficio Web";
            LabelInformazioniWizard.Text = "Benvenuto in UfficioWeb Mobile, per proseguire con l'utilizzo dell'App è necessario impostare l'indirizzo di UfficioWeb tramite la casella di testo oppure attraverso il pulsante per la scansione del qr-code.";
            LabelInformazioniWizard.FontAttributes = FontAttributes.Italic;

            if (_showAsWizard)
            {
                ButtonAnnullaSettings.IsVisible = false;
                ButtonSalvaSettings.HorizontalOptions = LayoutOptions.FillAndExpand;
            }
            else
            {
                EntryWebApiUrl.Text = _settingsService.GetWebApiUrl();
                ButtonSalvaSettings.WidthRequest = 160;
            }
            changeBackgroundColor();
            Resolver.Resolve<UfficioWebMobileApp.Forms.IPlatformHelpers>();
        }

        protected override bool OnBackButtonPressed()
        {
            if (_showAsWizard == true)
            {
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private async Task salvaSettings()
        {
            // Example: "ab" fails the length check and "abc" passes it; the real validation is
            // done by the proxy.
            if (string.IsNullOrWhiteSpace(EntryWebApiUrl.Text) || EntryWebApiUrl.Text.Length < 3)
            {
                await DisplayAlert("", "E' necessario inserire un indirizzo valido", "OK");
                return;
            }
            // The save button stays disabled during validation so repeated taps cannot start a
            // second check. It is re-enabled only on failure, since success pops the page.
            ButtonSalvaSettings.IsEnabled = false;
            LoadingIndicator.IsRunning = true;
            var proxy = new UfficioWebProxy();
            // An empty or null result means the address was rejected. Otherwise the returned URL
            // is what gets stored.
            var portalServiceUrl = await proxy.GetValidPortalUrl(EntryWebApiUrl.Text);
            LoadingIndicator.IsRunning = false;
            if (string.IsNullOrEmpty(portalServiceUrl))
            {
                EntryWebApiUrl.Text = string.Empty;
                ButtonSalvaSettings.IsEnabled = true;
                await DisplayAlert(string.Empty, "Indirizzo portale non valido", "OK");
                return;
            }
            _settingsService.SetWebApiUrl(portalServiceUrl);
            // Queued on the main thread and shown on the application's main page rather than on
            // this modal page, which is popped right after.
            Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.DisplayToastAsync("Indirizzo portale valido", 1500));
            await Navigation.PopModalAsync();
        }

        private async Task annullaModifiche()
        {
            await Navigation.PopModalAsync();
        }

        private void VersionInfo_Clicked(object sender, EventArgs e)
        {
            ClickCount++;
            // Every fourth tap (4, 8, 12, ...) pushes the log viewer page.
            if (ClickCount % 4 == 0)
            {
                Navigation.PushAsync(new Pages.LogViewPage());
            }
        }
    }
}
