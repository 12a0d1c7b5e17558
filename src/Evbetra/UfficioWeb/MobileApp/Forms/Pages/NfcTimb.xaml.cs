using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.Xamarin.Nfc;
using Serilog;
using System;
using System.Linq;
using UfficioWebMobileApp.Forms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public partial class NfcTimb : ContentPage
    {
        /// <summary>
        /// Seconds allowed between reading a tag and confirming the direction.
        /// </summary>
        private int NFCTIMB_TIMEOUT = 90;

        public NfcTimbViewModel model { get; set; }
        private bool tagDetected;
        private bool isReading;
        /// <summary>
        /// MinValue means no valid reading, so the elapsed-time check fails until a tag sets this
        /// to now.
        /// </summary>
        private DateTime timeout = DateTime.MinValue;

        // Gestione evento in caso di selezione del badge
        public EventHandler TagSelected;

        private IPlatformHelpers _platformHelpers;

        public NfcTimb()
        {
            InitializeComponent();
            model = new NfcTimbViewModel();
            BindingContext = this.model;

            _platformHelpers = Helpers.Resolver.Resolve<IPlatformHelpers>();

            // all'avvio della pagina inserisce valori predefiniti
            tagDetected = false;
            // These flags keep OnAppearing from restarting a read after a tag has been found, and
            // tell OnDisappearing whether to stop.
            isReading = false;

            // click del pulsante entrata
            ButtonEntra.Clicked += async delegate
            {
                // Disabled while the clocking is in progress to block double taps; re-enabled on
                // success and on failure.
                ButtonEntra.IsEnabled = false;
                try
                {
                    await TimbraEntrataClicked();
                    // When the timeout branch has run, the button is still re-enabled here even
                    // though that branch disabled it.
                    ButtonEntra.IsEnabled = true;
                }
                catch (Exception tecx)
                {
                    Log.Error(tecx, "Errore durante tentativo di inserimento Timbratura di entrata");
                    await this.DisplayToastAsync(tecx.Message, 3000);
                    ButtonEntra.IsEnabled = true;
                }
            };

            // click del pulsante uscita
            ButtonEsci.Clicked += async delegate
            {
                // se la timbratura è stati letta entro il NFCTIMB_TIMEOUT consentusce la conferma della timbratura
                if (Math.Abs(timeout.Subtract(DateTime.Now).TotalSeconds) < NFCTIMB_TIMEOUT)
                {
                    // After a timeout NfcData becomes an empty string, not null, so this check
                    // alone still passes for it; the timeout check above guards it.
                    if (model.NfcData != null)
                    {
                        // Disabled first, so a double tap cannot send the exit twice.
                        ButtonEsci.IsEnabled = false;
                        // viene memorizzato il tipo di timbratura in uscita e l'evento di Timb viene generato
                        model.Verso = 2;
                        model.Annotazioni = Annotazioni.Text;
                        TagSelected?.Invoke(this, EventArgs.Empty);
                        // Pushed with PopAsync, unlike the beacon page, which is modal.
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    // trascorso NFCTIMB_TIMEOUT si annulla l'azione
                    model.NfcData = "";
                    // Both buttons stay disabled until a new tag is read, and the timeout reset
                    // makes every later tap take this branch.
                    StatusNfc.Text = AppResources.NfcTimbTimeout;
                    Log.Warning("Impossibile effettuare la Timbratura di uscita con NFC. Tempo scaduto, riprova nuovamente.");
                    ButtonEntra.IsEnabled = false;
                    ButtonEsci.IsEnabled = false;
                    timeout = DateTime.MinValue;
                }
            };
        }
        private async System.Threading.Tasks.Task TimbraEntrataClicked()
        {

            // Math.Abs also counts a clock set backwards as elapsed time. With timeout at MinValue
            // the difference is huge, so this fails.
            if (Math.Abs(timeout.Subtract(DateTime.Now).TotalSeconds) < NFCTIMB_TIMEOUT)
            {
                if (model.NfcData != null)
                {
                    model.Verso = 1;
                    model.Annotazioni = Annotazioni.Text;
                    TagSelected?.Invoke(this, EventArgs.Empty);
                    await Navigation.PopAsync();
                }
            }
            else
            {
                // The page state is cleared exactly as on the exit path.
                model.NfcData = "";
                StatusNfc.Text = AppResources.NfcTimbTimeout;
                Log.Warning("Impossibile effettuare la Timbratura di entrata con NFC. Tempo scaduto, riprova nuovamente.");
                ButtonEntra.IsEnabled = false;
                ButtonEsci.IsEnabled = false;
                timeout = DateTime.MinValue;
            }
        }
        async System.Threading.Tasks.Task CheckCameraPermission()
        {
            // verifico se ho i permessi per la fotocamera
            if ((await Permissions.CheckStatusAsync<Permissions.Camera>()) != PermissionStatus.Granted)
            {
                await Permissions.RequestAsync<Permissions.Camera>();
            }

            if ((await Permissions.CheckStatusAsync<Permissions.Flashlight>()) != PermissionStatus.Granted)
            {
                await Permissions.RequestAsync<Permissions.Flashlight>();
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // la retrochiamata Current_TagDetected  notificherà quando al lettore NFC viene rilevato un tag 
            // Only while the page is shown: OnDisappearing unsubscribes, so the singleton reader
            // keeps no closed page alive.
            NfcReader.Current.TagDetected += Current_TagDetected;

            // all'avvio della pagina, se non è ancora stato rilevato un tag, avvia la lettura NFC
            if (!tagDetected)
            {
                /* controlliamo se il dispositivo ha un lettore NFC e se è abilitato */

                bool avail = await NfcReader.Current.IsReaderAvailableAsync();
                if (!avail)
                {
                    // Reading is not started, so isReading stays false and OnDisappearing does
                    // nothing.
                    StatusNfc.Text = "Questo telefono non supporta la lettura NFC";
                    return;
                }
                bool enabled = await NfcReader.Current.IsReaderEnabledAsync();
                if (!enabled)
                {
                   StatusNfc.Text = "Il lettore NFC del tuo telefono non è abilitato. Attiva il lettore dalle impostazioni e riprova.";
                   return;
                }
                try
                {
                    // inizializziamo il rilevamento NFC
                    isReading = true;
                    // isReading is set before the call, so OnDisappearing still tries to stop even
                    // if starting threw.
                    await NfcReader.Current.StartReadingAsync();
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Errore inizializzazione lettura NFC");
                    StatusNfc.Text = "Impossibile avviare la lettura NFC: " + ex.Message;
                }
            }
        }

        protected override void OnDisappearing()
        {
            NfcReader.Current.TagDetected -= Current_TagDetected;
            // Only Android is stopped here; on iOS the reader is stopped once a tag has been read.
            if (isReading && (Device.RuntimePlatform == Device.Android))
            {
                isReading = false;
                // interrompiamo il rilevamento NFC
                NfcReader.Current.StopReadingAsync();
            }
            base.OnDisappearing();
        }

        private void Current_TagDetected(INfcTag tag)
        {
            // Set for any tag, valid or not, so returning to the page does not restart reading.
            tagDetected = true;

            string code = "";
            string descriz = "";
            //Controlliamo se è presente un record letto dal badge e, in caso contrario, restituiamo un errore
            if (tag.Records.Count() > 0)
            {
                // per ogni tag di record
                foreach (var record in tag.Records)
                {
                    //Prendo la parte di payload desiderata. Alcuni byte iniziali li ignoriamo.
                    var payload = record.Payload.Skip(3).ToArray();
                    // Payloads of three bytes or fewer after the skip are ignored.
                    if (payload.Length > 3)
                    {
                        // Converto il payload in stringa e ci cerco un codice. qualora ci sia
                        string testo = System.Text.Encoding.UTF8.GetString(payload, 0, payload.Length);
                        // The match takes the first TC; or TD; anywhere in the text and everything
                        // after it to the end of the line.
                        System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"(T[CD];)(.*)");
                        System.Text.RegularExpressions.Match matc = r.Match(testo);
                        // se riesco a leggere la stringa
                        if (matc.Success)
                        {
                            // in base all'indicatore (TC o TD) assegno il valore a codice o a descrizione
                            string indicatore = matc.Groups[1].Value.Replace(";", "").ToUpper();
                            // When several records carry the same indicator, the last one wins.
                            if (indicatore == "TC")
                            {
                                code = matc.Groups[2].Value.ToUpper();
                            }
                            if (indicatore == "TD")
                            {
                                descriz = matc.Groups[2].Value.ToUpper();
                            }
                        }
                    }
                }
            }

            // A tag with only a description and no code counts as invalid.
            if (code.Length > 0)
            {
                // Set off the UI thread, before the main-thread block that enables the buttons and
                // starts the timeout.
                model.NfcData = code;
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // su iOS dopo aver letto il tag fermiamo il lettore
                            NfcReader.Current.StopReadingAsync();
                            isReading = false;
                        }
                    // Mostro la descrizione se presente, altrimenti il codice
                    var codeOut = code;
                        if (descriz.Length > 0) { codeOut = descriz; }

                        StatusNfc.Text = "Tag " + codeOut + " rilevato correttamente. Conferma l'operazione cliccando sul verso corretto della tua timbratura.";
                        ButtonEntra.IsEnabled = true;
                        ButtonEsci.IsEnabled = true;
                        // Starts the NFCTIMB_TIMEOUT window for confirming entry or exit.
                        timeout = DateTime.Now;
                    }
                );
            }
            else
            {
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // su iOS dopo aver letto il tag fermiamo il lettore
                            NfcReader.Current.StopReadingAsync();
                            isReading = false;
                        }
                        // The buttons and any earlier NfcData are left as they were.
                        StatusNfc.Text = "Tag NFC non valido";
                    }
                );
            }
        }

    }
    public class NfcTimbViewModel : ViewModel
    {
        // Dati presi dal badge all'interno dell'App per la timbratura
        public string NfcData { get; set; }
        public int Verso { get; set; }
        public string Annotazioni { get; set; }

        private Services.TimbService _timbservice;
        private bool _AppTimbEnabled;


        public bool AppTimbEnabled
        {
            get { return _AppTimbEnabled; }
            set 
            {
                SetProperty(ref _AppTimbEnabled, value);
            }
        }

        public NfcTimbViewModel()
        {
            _timbservice = Helpers.Resolver.Resolve<Services.TimbService>();
        }

        public string QRCodeIconLblTxt
        {
            get
            {
                return Glyphicons.FontGlyphicons.GIqrcode;
            }
        }
    }
}
