/*
 * Code-behind for the page where the user records entries and exits and sees the list of records.
 * The constructor resolves the view model and services, binds the controls to TimbViewModel and
 * wires the handlers. The on-screen buttons, NFC, QR code and beacon all end in the same timbra
 * overload, which sends the record, reloads the list and cause picker, and disables recording for
 * a while. OnAppearing loads the data, subscribes to the offline-sent message and starts a
 * ten-second GPS polling loop. The shared _isPageOnTopOfStack flag gates that loop: timbra clears
 * it while a record is in progress, and OnDisappearing clears it when the page leaves.
 */
using Serilog;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.BeaconServices;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public partial class TimbPage : BaseView
    {
        public const string PAGE_STRING_ID = "TimbPage";

        /// <summary>
        /// Also the BindingContext, so every binding and the buttons' enabled state read this one
        /// instance.
        /// </summary>
        private TimbViewModel _timbViewModel;
        private SessionService _sessionService;

        /// <summary>
        /// Set on each OnAppearing from the "GEOLOCAL" service check; it decides whether GPS is
        /// read and whether a missing position prompts the user before recording.
        /// </summary>
        private bool _utenteAbilitatoAiServiziDiGeolocalizzazione;
        private UfficioWebMobileApp.Forms.IPlatformHelpers _platformHelpers;
        private bool disableGPS; //disattiva il timbratore col gps se il dispositivo segnala che non funzionano i sensori GPS
        private DipService _dipservice;
        /// <summary>
        /// True only while the page is shown and no record is in progress; the polling loop reads
        /// GPS only when it is true.
        /// </summary>
        private bool _isPageOnTopOfStack = false;
        /// <summary>
        /// Set once the polling loop starts and never cleared, so each page instance runs at most
        /// one loop.
        /// </summary>
        private bool _positionLoopRunning = false;

        public TimbPage()
        {
            _timbViewModel = Resolver.Resolve<TimbViewModel>();
            _sessionService = Resolver.Resolve<SessionService>();
            _platformHelpers = Resolver.Resolve<UfficioWebMobileApp.Forms.IPlatformHelpers>();

            _dipservice = Resolver.Resolve<DipService>();

            this.InitializeComponent();

            BindingContext = _timbViewModel;

            //wire page control and viewmodel properties
            ListViewPrincipale.SetBinding<TimbViewModel>(ListView.ItemsSourceProperty, c => c.TimbList, BindingMode.OneWay);

            // Rows have a fixed height taken from TimbCellView, and each row is built from a
            // TimbCell.
            ListViewPrincipale.RowHeight = TimbCellView.GetRowHeight();

            ListViewPrincipale.ItemTemplate = new DataTemplate(typeof(TimbCell));

            LabelEsitoTimbratura.SetBinding<TimbViewModel>(Label.TextProperty, c => c.ResultMessage, BindingMode.OneWay);
            ActivityIndicatorChiamataInCorso.SetBinding<TimbViewModel>(ActivityIndicator.IsVisibleProperty, c => c.IsBusy, BindingMode.OneWay);
            ActivityIndicatorChiamataInCorso.SetBinding<TimbViewModel>(ActivityIndicator.IsRunningProperty, c => c.IsBusy, BindingMode.OneWay);

            // The view model exposes "disabled" flags, so the converter negates them:
            // ButtonDisabledEntrata true gives IsEnabled false.
            ButtonEntra.SetBinding<TimbViewModel>(Button.IsEnabledProperty, c => c.ButtonDisabledEntrata, BindingMode.OneWay, new UfficioWebMobileApp.Forms.NegateBooleanConverter());
            ButtonEsci.SetBinding<TimbViewModel>(Button.IsEnabledProperty, c => c.ButtonDisabledUscita, BindingMode.OneWay, new UfficioWebMobileApp.Forms.NegateBooleanConverter());

            LabelMessaggioPosizioneGps.SetBinding<TimbViewModel>(Label.TextProperty, c => c.PositionMessage, BindingMode.OneWay);
            LabelMessaggioLocalita.SetBinding<TimbViewModel>(Label.TextProperty, c => c.PositionLocalita, BindingMode.OneWay);

            ButtonNfc.Text = MaterialIcons.MaterialIcons.MIglass;
            ButtonQrCode.Text = Glyphicons.FontGlyphicons.GIqrcode;
            ButtonBeacon.Text = Glyphicons.FontGlyphicons.GIlight_beacon;
            wireEvents();
        }

        private void wireEvents()
        {
            ButtonEntra.Clicked += async (sender, e) =>
            {
                // The button is disabled while the clock-in runs so a double tap cannot send two
                // records; it is re-enabled on both success and error. This goes through the view
                // model's flag: setting IsEnabled by hand would drop the button's binding to it.
                _timbViewModel.ButtonDisabledEntrata = true;
                try
                {
                    await this.timbra(true);
                    _timbViewModel.ButtonDisabledEntrata = false;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Errore durante tentativo di inserimento Timbratura di entrata");
                    await this.DisplayToastAsync(ex.Message, 3000);
                    _timbViewModel.ButtonDisabledEntrata = false;
                }
            };

            ButtonEsci.Clicked += async (sender, e) =>
            {
                await this.timbra(false);
            };

            this.ListViewPrincipale.ItemSelected += (sender, e) =>
            {
                //rimuove visualizzazione di evidenziazione dopo la selezione
                this.ListViewPrincipale.SelectedItem = null;
            };

            // A new NfcTimb page is made on each tap, so its TagSelected handler is attached only
            // once. A Verso of 1 is sent as an entry and any other value as an exit, with the tag
            // data and the notes typed on that page.
            ButtonNfc.Clicked += async (sender, e) =>
            {
                var p = new NfcTimb();
                p.TagSelected += async (s, ev) =>
                {
                    var vm = (s as NfcTimb).model;
                    await timbra(vm.Verso == 1, "", null, vm.NfcData, vm.Annotazioni);
                };
                await Navigation.PushAsync(p);

            };
            ButtonQrCode.Clicked += async (sender, e) =>
            {
                // scanQrCode returns null after a failed scan and has already shown the error, so
                // a failed scan opens no page.
                string qr = await this.scanQrCode();
                if (qr != null)
                {
                    // The QR page opens with Verso 0, which maps to an exit unless the user
                    // changes it to 1.
                    var vm = new QRCodeTimbViewModel() { QRCodeText = qr, Verso = 0 };
                    var p = new QRCodeTimb { model = vm };
                    p.TimbSelected += async (s, ev) =>
                    {
                        var selectedVm = (s as QRCodeTimb).model;
                        // The QR text goes with the clock-in as its tag and skips the GPS prompt;
                        // notes are an empty string.
                        await this.timbra(selectedVm.Verso == 1, selectedVm.QRCodeText, null, selectedVm.QRCodeText, "");
                    };
                    await Navigation.PushModalAsync(p);
                }
            };
            ButtonBeacon.Clicked += async (sender, e) =>
            {
                var p = new BeaconTimb();
                // The beacon's Id is passed in the NFC data slot and the whole beacon in the
                // beacon slot, so both skip the GPS prompt in timbra.
                p.BeaconSelected += async (s, ev) => await this.timbra(p.model.Verso == 1, "", p.model.BeaconData, p.model.BeaconData.Id, "");
                await Navigation.PushModalAsync(p);
            };

            ListViewPrincipale.PropertyChanged += (sender, e) =>
            {
                this.scrollListToLastItem();
            };
        }

        private async Task CheckCameraPermission()
        {
            var status = await global::Xamarin.Essentials.Permissions.CheckStatusAsync<global::Xamarin.Essentials.Permissions.Camera>();
            if (status != PermissionStatus.Granted)
            {
                await global::Xamarin.Essentials.Permissions.RequestAsync<global::Xamarin.Essentials.Permissions.Camera>();
            }
            status = await global::Xamarin.Essentials.Permissions.CheckStatusAsync<global::Xamarin.Essentials.Permissions.Flashlight>();
            if (status != PermissionStatus.Granted)
            {
                await global::Xamarin.Essentials.Permissions.RequestAsync<global::Xamarin.Essentials.Permissions.Flashlight>();
            }
        }

        /// <summary>
        /// Used by the two on-screen buttons: no tag data, so the GPS prompt may apply, and the
        /// notes come from NoteTxt.
        /// </summary>
        private async Task timbra(bool seEntrata)
        {
            await this.timbra(seEntrata, "", null, null, NoteTxt.Text);
        }

        /// <summary>
        /// Any error from sending or reloading is logged and shown in an alert here, not rethrown,
        /// so callers go on as if it succeeded.
        /// </summary>
        private async Task timbra(bool seEntrata, string qr, SharedBeacon beacondata, string NfcData, string annotazioni)
        {
            //evita interferenza con periodic position check
            _isPageOnTopOfStack = false;

            // The prompt appears only for a user with geolocation enabled, with no valid position,
            // and with no QR text, beacon or NFC data. Choosing "Non timbrare" restores the
            // polling flag before the early return.
            if (_utenteAbilitatoAiServiziDiGeolocalizzazione && !_timbViewModel.IsValidGpsPosition && qr == "" && beacondata == null && NfcData == null)
            {
                if (!await this.DisplayAlert("UfficioWeb Mobile", "La posizione GPS non è al momento disponibile. E'comqunque possibile effettuare la timbratura senza posizione GPS.", "Timbra senza la posizione GPS", "Non timbrare"))
                {
                    _isPageOnTopOfStack = true;
                    return;
                }
            }

            try
            {
                string idPresCau = "";
                // The picker's first item is the added "Nessuna", so its indices are one ahead of
                // PresCauList: index 0 leaves idPresCau empty, and index 2 picks PresCauList[1].
                if (PresCau.SelectedIndex > 0)
                {
                    idPresCau = _timbViewModel.PresCauList[PresCau.SelectedIndex - 1].IDPresCau;
                }

                await _timbViewModel.SendTimbAsync(seEntrata, idPresCau, NfcData, annotazioni);

                // Reached only after a successful send, so the notes stay in place when sending
                // fails.
                NoteTxt.Text = "";

                global::Xamarin.Essentials.Vibration.Vibrate();

                // The list of causes is loaded before BindTermPrescau, which rebuilds the picker
                // from PresCauList.
                await this._timbViewModel.LoadTimbList();
                await _timbViewModel.LoadPresCauList();
                BindTermPrescau();
                //x evitare inserimenti improvvidi disabilita temporaneamente la timbratura
                await this._timbViewModel.DisabilitaTemporaneamente(seEntrata);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Errore generico durante la timbratura");
                await this.DisplayAlert("", ex.Message, "OK");
            }


            // Restored on both success and error so the polling loop starts again.
            _isPageOnTopOfStack = true;
        }

        /// <summary>
        /// Returns the scanned text, or null after logging and showing an alert if the platform
        /// scanner throws.
        /// </summary>
        private async Task<string> scanQrCode()
        {
            try
            {
                return await _platformHelpers.ScanAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Impossibile eseguire la scansione del qrcode");
                await this.DisplayAlert("", "Non è possibile eseguire la scansione del qrcode. " + ex.Message, "OK");
                return null;
            }
        }

        /// <summary>
        /// async void, so it runs again on each appearance without being awaited by the framework;
        /// each step below is repeated on every return to the page.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            var userInfo = _sessionService.GetCurrentUserInfo();

            // The service check runs before loading the list, so the geolocation flag is current
            // for this appearance's GPS logic.
            _utenteAbilitatoAiServiziDiGeolocalizzazione = await this._dipservice.IsActiveServiceForDip(userInfo.IdDipWeb, "GEOLOCAL");
            try
            {
                await this._timbViewModel.LoadTimbList();
                await _timbViewModel.LoadPresCauList();
                BindTermPrescau();
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Errore durante il recupero della lista di Timbrature");
                await this.DisplayAlert("", "Impossibile recuperare la lista delle timbrature", "OK");
            }

            _timbViewModel.InvalidateLastPosition();

            //Aggiorna la lista timb quando arriva il messaggio dal periodic web call
            MessagingCenter.Subscribe<Model.PeriodicWebCall>(this, "OfflineTimbSent", async (sender) =>
            {
                await this._timbViewModel.LoadTimbList();
            });


            // Set before the first GPS read, so the loop can begin polling as soon as it starts.
            _isPageOnTopOfStack = true;
            // disableGPS is only ever set to true here, so after one failed sensor check the page
            // skips GPS on all later appearances.
            if (_utenteAbilitatoAiServiziDiGeolocalizzazione && !disableGPS)
            {
                LabelMessaggioPosizioneGps.IsVisible = true;
                // The initial read runs once here; its result decides whether the polling loop is
                // started at all.
                bool hasGpsSensor = await this._timbViewModel.GetPositionFromGps();
                // The loop never completes, so it is left running rather than awaited.
                if (hasGpsSensor)
                    _ = startGetPostionLoop();
                else
                    disableGPS = true;
            }
            else
            {
                LabelMessaggioPosizioneGps.IsVisible = false;
            }
        }

        /// <summary>
        /// Clearing the flag leaves the loop running but idle until the page appears again.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Matches the Subscribe in OnAppearing, so the list reloads on "OfflineTimbSent" only
            // while the page is shown.
            MessagingCenter.Unsubscribe<Model.PeriodicWebCall>(this, "OfflineTimbSent");
            _isPageOnTopOfStack = false;
        }

        /// <summary>
        /// Loops forever with no exit. Each cycle waits 10,000 ms and then, if the page is on top,
        /// shows or hides the GPS label from the geolocation flag and reads a new position when
        /// allowed.
        /// </summary>
        protected async Task startGetPostionLoop()
        {
            // A second call, for example from a later OnAppearing, returns at once instead of
            // starting a parallel loop.
            if (_positionLoopRunning) //già partito
                return;

            _positionLoopRunning = true;
            while (true)
            {
                await Task.Delay(1000 * 10); //aggiorna ogni 10 secondi

                if (_isPageOnTopOfStack)
                {
                    if (_utenteAbilitatoAiServiziDiGeolocalizzazione)
                    {
                        LabelMessaggioPosizioneGps.IsVisible = true;
                        await this._timbViewModel.GetPositionFromGps();
                    }
                    else
                    {
                        LabelMessaggioPosizioneGps.IsVisible = false;
                    }
                }
            }
        }

        private void scrollListToLastItem()
        {
        }

        /// <summary>
        /// Rebuilds the picker as "Nessuna" followed by each cause's EnsureDesc, in PresCauList
        /// order, which keeps the index offset used in timbra.
        /// </summary>
        private void BindTermPrescau()
        {
            PresCau.Items.Clear();
            PresCau.Items.Add("Nessuna");
            foreach (UfficioWebMobileApp.ClientServerShared.PresCauDto item in _timbViewModel.PresCauList)
            {
                PresCau.Items.Add(item.EnsureDesc);
            }
            // Each rebuild, including the one after a successful record, resets the choice to
            // "Nessuna".
            PresCau.SelectedIndex = 0;
        }

        /// <summary>
        /// Hands navigation to the view model's NavigateTo.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await this._timbViewModel.NavigateTo();
        }



        /// <summary>
        /// Returning true consumes the hardware back press, so the page is not popped; instead the
        /// side menu of the MasterDetailContainerPage two parents up is opened.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            (this.Parent.Parent as MasterDetailContainerPage).IsPresented = true;
            return true;
        }
    }
}
