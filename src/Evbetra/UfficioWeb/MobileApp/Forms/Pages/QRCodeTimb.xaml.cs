/*
 * Shows a QR code text in a modal page and lets the user mark it as an entry or an exit. The
 * caller must set model before the page appears, because OnAppearing reads model.QRCodeText. Each
 * button first writes Verso, then raises TimbSelected, then closes the modal. The dismiss handler
 * closes the page without touching Verso or raising the event.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRCodeTimb : ContentPage
    {
        public QRCodeTimbViewModel model { get; set; }

        public event EventHandler TimbSelected;

        public QRCodeTimb()
        {
            InitializeComponent();

            this.ButtonEntra.Clicked += async (sender, e) =>
            {
                // Verso is set before TimbSelected fires, so handlers read 1 for entry or 2 for
                // exit from the shared model.
                this.model.Verso = 1;
                if (TimbSelected != null)
                    TimbSelected(this, EventArgs.Empty);

                await Navigation.PopModalAsync();
            };

            this.ButtonEsci.Clicked += async (sender, e) =>
            {
                this.model.Verso = 2;
                if (TimbSelected != null)
                    TimbSelected(this, EventArgs.Empty);

                await Navigation.PopModalAsync();
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            StatusQRCode.Text = model.QRCodeText;
        }

        async void OnDismissButtonClicked(object sender, EventArgs args)
        {
            await Navigation.PopModalAsync();
        }
    }

    public class QRCodeTimbViewModel
    {
        public string QRCodeText { get; set; }
        public int Verso { get; set; }
    }
}
