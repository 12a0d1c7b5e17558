using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using UfficioWebMobileApp.ClientServerShared;
using UfficioWebMobileApp.Forms;
using Xamarin.Essentials;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    /// <summary>
    /// Clock-ins of TimbPage: today's ones from the portal followed by those still waiting in the
    /// offline buffer, which the background job sends later.
    /// </summary>
    public class TimbViewModel : ViewModel
    {
        /// <summary>
        /// Seconds for which the direction just used stays disabled after a clock-in.
        /// </summary>
        private const int DISABLE_SECONDS = 10;

        private TimbService _timbService;
        private DipService _dipService;
        private RestClientWrapper _restClientWrapper;

        private ObservableCollection<TimbForView> _timbList = new ObservableCollection<TimbForView>();
        private List<string> _shownKeys;
        private Location _lastPosition;
        private string _resultMessage;
        private bool _isBusy;
        private bool _buttonDisabledEntrata;
        private bool _buttonDisabledUscita;
        private string _positionMessage;
        private string _positionLocalita;

        public TimbViewModel()
        {
            _timbService = Resolver.Resolve<TimbService>();
            _dipService = Resolver.Resolve<DipService>();
            _restClientWrapper = Resolver.Resolve<RestClientWrapper>();
        }

        public ObservableCollection<TimbForView> TimbList
        {
            get => _timbList;
            set => SetProperty(ref _timbList, value);
        }

        public List<PresCauDto> PresCauList { get; private set; } = new List<PresCauDto>();

        public string ResultMessage
        {
            get => _resultMessage;
            set => SetProperty(ref _resultMessage, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool ButtonDisabledEntrata
        {
            get => _buttonDisabledEntrata;
            set => SetProperty(ref _buttonDisabledEntrata, value);
        }

        public bool ButtonDisabledUscita
        {
            get => _buttonDisabledUscita;
            set => SetProperty(ref _buttonDisabledUscita, value);
        }

        public string PositionMessage
        {
            get => _positionMessage;
            set => SetProperty(ref _positionMessage, value);
        }

        public string PositionLocalita
        {
            get => _positionLocalita;
            set => SetProperty(ref _positionLocalita, value);
        }

        public bool IsValidGpsPosition => _lastPosition != null;

        /// <summary>
        /// The portal stamps its own time on a clock-in it receives. When it cannot be reached the
        /// clock-in is kept on the phone with the device time, if the employee may clock in offline
        /// (ITIMBOFF); a refusal of the portal is thrown with its description.
        /// </summary>
        public async Task SendTimbAsync(bool seEntrata, string idPresCau, string nfcData, string annotazioni)
        {
            var verso = seEntrata ? "entrata" : "uscita";
            var now = DateTime.Now;
            var timb = new TimbDto
            {
                IDDipWeb = User.IdDipWeb,
                Verso = seEntrata ? "E" : "U",
                Causale = string.IsNullOrEmpty(idPresCau) ? null : idPresCau,
                Tag = nfcData,
                Annotazioni = annotazioni,
                Latitude = (decimal?)_lastPosition?.Latitude,
                Longitude = (decimal?)_lastPosition?.Longitude
            };

            IsBusy = true;
            try
            {
                SimpleResponseDto<TimbDto> result = null;
                try
                {
                    result = await _timbService.SendTimb(timb);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, "Server non raggiungibile durante l'invio della timbratura");
                }

                if (result == null)
                {
                    if (!await _dipService.IsActiveServiceForDip(User.IdDipWeb, "ITIMBOFF"))
                        throw new Exception("Impossibile contattare il server: timbratura non inserita");

                    timb.LocalID = Guid.NewGuid();
                    timb.DataInput = now;
                    timb.Anno = now.Year.ToString();
                    timb.Mese = now.Month.ToString();
                    timb.Giorno = now.Day.ToString();
                    timb.Ore = now.Hour.ToString();
                    timb.Minuti = now.Minute.ToString();
                    timb.Secondi = now.Second.ToString();
                    _timbService.SaveTimbLocalBuffer(timb);
                    ResultMessage = $"Timbratura di {verso} delle {now:H:mm} salvata sul telefono: sarà inviata appena il server sarà raggiungibile";
                    return;
                }

                if (result.Error)
                    throw new Exception(result.ErrorDescription ?? "Errore durante l'inserimento della Timbratura");

                ResultMessage = $"Timbratura di {verso} inserita correttamente con orario {result.Data?.Ore}:{result.Data?.Minuti}";
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Rows not shown by the previous load are marked to flash once. The buffered ones are
        /// listed even when the portal list cannot be read; the error is then passed on.
        /// </summary>
        public async Task LoadTimbList()
        {
            var local = _timbService.GetTimbsToPush().Select(x => new TimbForView(x) { IsLocal = true }).ToList();
            List<TimbDto> server;
            try
            {
                server = await _timbService.GetTimbList() ?? new List<TimbDto>();
            }
            catch
            {
                ShowTimbList(local);
                throw;
            }
            // Hours, minutes and seconds are numeric strings, so they are sorted as numbers.
            ShowTimbList(server.OrderBy(x => Convert.ToInt32(x.Ore)).ThenBy(x => Convert.ToInt32(x.Minuti)).ThenBy(x => string.IsNullOrEmpty(x.Secondi) ? 0 : Convert.ToInt32(x.Secondi))
                .Select(x => new TimbForView(x)).Concat(local).ToList());
        }

        private void ShowTimbList(List<TimbForView> list)
        {
            var keys = list.Select(x => x.IsLocal + x.DataTimbraturaString + x.Verso).ToList();
            if (_shownKeys != null)
            {
                for (var i = 0; i < list.Count; i++)
                    list[i].DaAnimare = !_shownKeys.Contains(keys[i]);
            }
            _shownKeys = keys;
            TimbList = new ObservableCollection<TimbForView>(list);
        }

        /// <summary>
        /// Causes are optional, so a failed load keeps the previous list.
        /// </summary>
        public async Task LoadPresCauList()
        {
            try
            {
                var list = await _restClientWrapper.GetTermPresCau();
                PresCauList = (list ?? new List<PresCauDto>()).OrderBy(x => x.Descriz).ToList();
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Impossibile recuperare le causali di timbratura");
            }
        }

        public async Task DisabilitaTemporaneamente(bool seEntrata)
        {
            if (seEntrata)
                ButtonDisabledEntrata = true;
            else
                ButtonDisabledUscita = true;

            await Task.Delay(DISABLE_SECONDS * 1000);

            if (seEntrata)
                ButtonDisabledEntrata = false;
            else
                ButtonDisabledUscita = false;
        }

        public void InvalidateLastPosition()
        {
            _lastPosition = null;
            PositionLocalita = string.Empty;
        }

        /// <summary>
        /// Returns false only when the device has no GPS; any other failure leaves no valid fix.
        /// </summary>
        public async Task<bool> GetPositionFromGps()
        {
            try
            {
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10)));
                // A position from a mock provider does not count.
                if (location == null || location.IsFromMockProvider)
                {
                    InvalidateLastPosition();
                    PositionMessage = location == null ? "Posizione GPS non disponibile" : "La posizione corrente risulta impostata forzatamente";
                    return true;
                }
                _lastPosition = location;
                PositionMessage = "Posizione GPS rilevata";
                PositionLocalita = string.Format(CultureInfo.InvariantCulture, "{0:0.00000}, {1:0.00000}", location.Latitude, location.Longitude);
                return true;
            }
            catch (FeatureNotSupportedException)
            {
                InvalidateLastPosition();
                PositionMessage = "Localizzazione non supportata";
                return false;
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Errore durante la rilevazione della posizione GPS");
                InvalidateLastPosition();
                PositionMessage = "Posizione GPS non disponibile";
                return true;
            }
        }

        /// <summary>
        /// Shows the last fix on a map; without a fix nothing opens.
        /// </summary>
        public async Task NavigateTo()
        {
            if (_lastPosition == null)
                return;
            await Browser.OpenAsync(string.Format(CultureInfo.InvariantCulture, "https://www.openstreetmap.org/?mlat={0}&mlon={1}#map=18/{0}/{1}", _lastPosition.Latitude, _lastPosition.Longitude));
        }
    }
}
