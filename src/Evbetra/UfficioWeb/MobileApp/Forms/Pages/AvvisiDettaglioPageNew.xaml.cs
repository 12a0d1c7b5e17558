/*
 * Shows one notice: each time the page appears it fills the labels, the attachment list and a web
 * view with the notice body, then marks the notice read and asks for acknowledgement when one is
 * required. Tapping an attachment runs the download path: it checks storage permission, fetches
 * the bytes by notice id and attachment name, saves them through the platform helpers, and offers
 * to open the saved file. The activity indicator is shared state: it is switched on before the
 * fetch and off again on both the success and error paths. Services are resolved in the
 * constructor, before InitializeComponent, so they exist when OnAppearing and the event handler
 * run.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using UfficioWebMobileApp.Forms;
using Serilog;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvvisiDettaglioPageNew : ContentPage
    {
        /// <summary>
        /// The notice passed in. Its Item holds the id and the read and acknowledgement flags, and
        /// this page sets PresaVisioneConfermata on it so a later appearance skips the prompt.
        /// </summary>
        private AvvisoForView _item;

        private SessionService _sessionService { get; set; }
        private AvvisiService _avvisiService { get; set; }
        IPlatformHelpers _platformHelpers;
        RestClientWrapper _restClientWrapper;

        public AvvisiDettaglioPageNew(AvvisoForView item)
        {
            _item = item;
            _platformHelpers = Resolver.Resolve<IPlatformHelpers>();
            _restClientWrapper = Resolver.Resolve<RestClientWrapper>();

            _sessionService = Resolver.Resolve<SessionService>();
            _avvisiService = Resolver.Resolve<AvvisiService>();
            InitializeComponent();
            this.Title = "Avviso";
            wireEvents();
        }
        private void wireEvents()
        {
        }        

        /// <summary>
        /// Requests the permission only when it is not already granted, and returns the final
        /// status. The caller treats anything but Granted as a reason to stop without a message.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestStorageWritePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            return status;
        }

        /// <summary>
        /// Every failure after the permission check ends in the catch, including an empty download.
        /// There the indicator is hidden and the exception text is shown after a fixed prefix.
        /// </summary>
        private async Task DownloadFile(string allegato)
        {
            try
            {
                // Permesso di scrivere sul disco del device
                var sw = await CheckAndRequestStorageWritePermission();
                if (sw != PermissionStatus.Granted){
                    return;
                }

                this.setBusyDownloading(true);

                byte[] bytes = await _restClientWrapper.GetAllegatoAvvisoByNameWithRetry(_item.Item.IDAvviso, allegato);

                // A null or zero-length result is turned into an exception, so the catch reports
                // it instead of saving an empty file.
                if (bytes == null || bytes.Length == 0)
                {
                    throw new Exception(" il file allegato risulta vuoto");
                }

                string filePath = _platformHelpers.SaveImageAndGetFileFullPath(allegato, bytes);

                bool resp = await DisplayAlert("Evbetra mobile", "File scaricato con successo!.\nSi desidera visualizare il file salvato? \n\n(per visualizare il file è necessario aver installato una app che gestisca questo tipo di file)", "Visualizza", "No");

                // The indicator is hidden only after the user answers the dialog, so it stays
                // visible while the question is shown.
                this.setBusyDownloading(false);
                await Task.Delay(10);
                if (resp)
                {
                    _platformHelpers.ShowSavedFile(filePath);
                }
            }
            catch (Exception ex)
            {
                this.setBusyDownloading(false);
                await DisplayAlert("", "Impossibile scaricare l'allegato " + ex.Message, "OK");
            }
        }
        /// <summary>
        /// This runs each time the page is shown, for example after returning from the file viewer,
        /// so the read step runs again, and the confirmation step until it is confirmed.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            ListAllegati.ItemsSource = _item.Allegati;
            LabelAziCognomeRagSoc.Text = _item.AziCognomeRagSoc;
            LabelOggetto.Text = _item.Oggetto;
            setBusyDownloading(false);

            // On iOS the body is wrapped in a viewport meta tag and a paragraph, so the page
            // scales to the device width; other platforms get the raw body.
            if (Device.RuntimePlatform == Device.iOS)
            {
                WebViewSource.Html = "<header><meta name='viewport' content='width=device-width, initial-scale=1.0, maximum-scale=1.0, minimum-scale=1.0'></header><p>" + this._item.Corpo + "</p>";
            }
            else
            {
                WebViewSource.Html = this._item.Corpo;
            }

            // Not awaited, because the method is async void, so OnAppearing returns before the
            // read and acknowledgement calls finish; their errors are logged inside.
            SetLetturaAvviso();
        }

        private async void SetLetturaAvviso()
        {
            try
            {
                var user = _sessionService.GetCurrentUserInfo();

                // A failed read call is only logged, so the acknowledgement check below still
                // runs.
                if (_item.Item.DataLettura == null)
                {
                    try
                    {
                        await _avvisiService.LetturaAvviso(_item.Item.IDAvviso, user.Username);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Impossibile impostare la conferma di lettura dell'avviso");
                    }
                }

                

                // The explicit true comparisons mean a null PresaVisione shows no prompt, and a
                // null PresaVisioneConfermata counts as unconfirmed.
                if (_item.Item.PresaVisione == true && _item.Item.PresaVisioneConfermata != true)
                {
                    // DisplayAlert returns true only for its accept button, "Si"; "No" and a dialog
                    // dismissed with the back button both return false.
                    var confirmed = await DisplayAlert("Presa visione obbligatoria", "Confermi la presa visione di questo Avviso?", "Si", "No");
                    // Tapping "Si" sends the confirmation; otherwise the page closes, so the
                    // body cannot stay open unconfirmed.
                    if (confirmed)
                    {
                        try
                        {
                            await _avvisiService.ConfermaAvvisoPresaVisione(_item.Item.IDAvviso, user.Username);
                            _item.Item.PresaVisioneConfermata = true;
                            return;
                        }
                        catch (Exception ex)
                        {
                            // On failure the flag stays unset and the page remains open, so the
                            // prompt appears again the next time the page is shown.
                            Log.Error(ex, "Impossibile impostare la conferma di presa visione dell'avviso");
                        }
                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex, "Errore nella conferma di lettura dell'avviso");
            }
        }

        /// <summary>
        /// Visibility and spinning are switched together, so a hidden indicator does not keep
        /// running.
        /// </summary>
        private void setBusyDownloading(bool isDownloading)
        {
            ActivityIndicatorDownload.IsRunning = isDownloading;
            ActivityIndicatorDownload.IsVisible = isDownloading;
        }

        async private void ListAllegati_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each item is bound directly as the attachment name, and that name is what gets
            // downloaded. The selection is cleared so the same attachment can be tapped again.
            if (e.CurrentSelection.Count == 0) return;
            // The check above also handles the second SelectionChanged raised when SelectedItem is
            // set to null, which returns early.
            var allegato = e.CurrentSelection[0].ToString();
            ListAllegati.SelectedItem = null;
            await DownloadFile(allegato);
        }


    }
}
