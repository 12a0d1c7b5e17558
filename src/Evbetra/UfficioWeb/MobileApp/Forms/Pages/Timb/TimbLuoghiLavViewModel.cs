/*
 * View model for a page where an employee records clock-in (entrata) and clock-out (uscita)
 * entries from their phone. When it is built, it loads settings, today's entries, an optional list
 * of causes and the terminals that have coordinates. If no cause picker is shown, it starts a
 * ticking clock set from the server time. On clock-in, it reads the device position, keeps the
 * terminals within the configured distance and either sends the entry straight away or opens a
 * picker page. A manual-entry page sends entries with a chosen date and time. All the sending goes
 * through AddTimbAsync, which refreshes the list and clears the cause and annotations after each
 * success.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Serilog;
using Xamarin.Essentials;
using UfficioWebMobileApp.Forms;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.CommunityToolkit.Extensions;
using System.Timers;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Timb
{
    public class TimbLuoghiLavViewModel : ViewModel
    {

        private TimbService _timbService;
        private DipService _dipService;
        private RestClientWrapper _restClientWrapper;

        private ObservableCollection<TimbForView> _timbList;
        private bool _timbLuoghiLavManualInsertEnabled;
        private bool _isShowAllTimbVisible;
        private bool _timbLuoghiLavCauAndAnnotationsDisabled;
        private bool _isPresCauVisible;
        private ObservableCollection<PresCauDto> _presCauList;
        private PresCauDto _selectedPresCau;
        private bool _isCurrentTimeVisible;
        private string _currentTimeLbl;
        private string _annotations;

        public TimbLuoghiLavViewModel()
        {
            _timbService = Resolver.Resolve<TimbService>();
            _dipService = Resolver.Resolve<DipService>();
            _restClientWrapper = Resolver.Resolve<RestClientWrapper>();
            Title = "Timbrature";
            TodayTimbList = new ObservableCollection<TimbForView>();
            PresCauList = new ObservableCollection<PresCauDto>();
            // Neither command is awaited, and both are async lambdas. The list refresh therefore
            // starts while the configuration load is suspended at its first await, and the two run
            // interleaved. Each command property also builds a new Command every time it is read.
            InitialLoadCmdAsync.Execute(null);
            RefreshTimbListCmd.Execute(null);
        }

        public string TodayTimbLbl => "Timbrature di oggi:";

        public ObservableCollection<TimbForView> TodayTimbList
        {
            get => _timbList;
            set => SetProperty(ref _timbList, value);
        }

        private Command InitialLoadCmdAsync => new Command(async () =>
        {
            try
            {
                IsLoadingData = true;
                // Settings are read one after another, so a failure here skips everything below
                // and leaves those properties at their defaults, false or 0.
                TimbLuoghiLavManualInsertEnabled = await _timbService.GetTimbLuoghiLavManualInsertEnabledSetting();
                IsShowAllTimbVisible = await _dipService.IsActiveServiceForDip(User.IdDipWeb, "VTIMB");
                TimbLuoghiLavCauAndAnnotationsDisabled = await _timbService.GetTimbLuoghiLavCauAndAnnotationsDisabled();
                // Causes are fetched only when the setting allows them, and the picker is shown
                // only if at least one cause comes back, sorted by description.
                if (!TimbLuoghiLavCauAndAnnotationsDisabled)
                {
                    var presCauList = await _restClientWrapper.GetTermPresCau();
                    PresCauList = new ObservableCollection<PresCauDto>(presCauList.OrderBy(x => x.Descriz));
                    IsPresCauVisible = PresCauList.Any();
                }
                // The server-synced clock stands in for the cause picker, so it starts only when
                // no causes are shown.
                if (!IsPresCauVisible)
                {
                    StartClockCmd.Execute(null);
                }
                TimbLuogoLavRequired = await _timbService.GetTimbLuogoLavRequired();
                var maxDistance = await _timbService.GetPresTermLuoghiLavMaxDistance();
                // The cast comes before the division, so it is done in floating point and the
                // setting is turned into kilometres: 500 becomes 0.5, which
                // GetNearbyPresTermByLocationAsync compares with distances in km.
                PresTermLuoghiLavKmMaxDistance = (double)maxDistance / 1000;
                await LoadGeolocalizedPresTermList();
                GeolocalizedTimbServiceActive = await _dipService.IsActiveServiceForDip(User.IdDipWeb, "GEOLOCAL");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Errore durante il caricamento della configurazione");
                await Application.Current.MainPage.DisplayToastAsync("Errore durante l'ottenimento della configurazione");
            }
            finally
            {
                IsLoadingData = false;
            }
        });

        private async Task LoadGeolocalizedPresTermList()
        {
            // Without employee data the company id falls back to 0. Only terminals with both
            // latitude and longitude are kept, which the distance loop relies on.
            var dipData = await _dipService.GetDipInfo(User.IdDipWeb);
            var presTermList = await _timbService.GetPresTermByAzi(dipData?.IDAziWeb ?? 0);
            GeolocalizedPresTermList = presTermList.Where(x => x.Latitude.HasValue && x.Longitude.HasValue).ToList();
        }

        private Command RefreshTimbListCmd => new Command(async () =>
        {
            try
            {
                var tempList = await _timbService.GetTimbList();
                // Entries are ordered numerically by hour, then minute, then second, with an empty
                // second counted as 0. Entries at 9:05 and 10:00 sort 9 before 10, where a plain
                // string sort would not. A non-numeric value throws and ends in the catch below.
                tempList = tempList.OrderBy(x => Convert.ToInt32(x.Ore)).ThenBy(x => Convert.ToInt32(x.Minuti)).ThenBy(x => string.IsNullOrEmpty(x.Secondi) ? 0 : Convert.ToInt32(x.Secondi)).ToList();
                // The collection is replaced rather than edited, so the binding is told of the
                // change through SetProperty.
                TodayTimbList = new ObservableCollection<TimbForView>(tempList.Select(x => new TimbForView(x)));
            }
            catch (Exception ex)
            {
                // On failure the old entries are removed, so the page never shows a stale list as
                // if it were current.
                TodayTimbList.Clear();
                Log.Error(ex, "Errore durante la sincronizzazione delle Timbrature odierne");
                await Application.Current.MainPage.DisplayToastAsync("Errore durante la sincronizzazione delle Timbrature odierne");
            }
        });

        public bool TimbLuoghiLavManualInsertEnabled
        {
            get => _timbLuoghiLavManualInsertEnabled;
            set => SetProperty(ref _timbLuoghiLavManualInsertEnabled, value);
        }

        public bool IsShowAllTimbVisible
        {
            get => _isShowAllTimbVisible;
            set => SetProperty(ref _isShowAllTimbVisible, value);
        }

        #region Cau And Annotations

        public bool TimbLuoghiLavCauAndAnnotationsDisabled
        {
            get => _timbLuoghiLavCauAndAnnotationsDisabled;
            set => SetProperty(ref _timbLuoghiLavCauAndAnnotationsDisabled, value);
        }

        public string PresCauLbl => "Causale:";

        public string PresCauTitle => "Seleziona una Causale";

        public bool IsPresCauVisible
        {
            get => _isPresCauVisible;
            set => SetProperty(ref _isPresCauVisible, value);
        }

        public ObservableCollection<PresCauDto> PresCauList
        {
            get => _presCauList;
            set => SetProperty(ref _presCauList, value);
        }

        public PresCauDto SelectedPresCau
        {
            get => _selectedPresCau;
            set => SetProperty(ref _selectedPresCau, value);
        }

        public bool IsCurrentTimeVisible
        {
            get => _isCurrentTimeVisible;
            set => SetProperty(ref _isCurrentTimeVisible, value);
        }

        private DateTime CurrentTime { get; set; }

        public string CurrentTimeTitle => "Ora attuale:";

        public string CurrentTimeLbl
        {
            get => _currentTimeLbl;
            set => SetProperty(ref _currentTimeLbl, value);
        }

        /// <summary>
        /// DateTime.MinValue from the service means no server time is available, and then the clock
        /// stays hidden. The time is turned into local time before ticking starts.
        /// </summary>
        public Command StartClockCmd => new Command(async () =>
        {
            try
            {
                if (!IsPresCauVisible)
                {
                    CurrentTime = await _timbService.GetCurrentTime();
                    if (CurrentTime != DateTime.MinValue)
                    {
                        IsCurrentTimeVisible = true;
                        CurrentTime = CurrentTime.ToLocalTime();
                        SetClockTimer();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Errore durante l'inizializzazione dell'orologio");
                await Application.Current.MainPage.DisplayToastAsync("Errore durante l'inizializzazione dell'orologio");
            }
        });

        private System.Timers.Timer ClockTimer { get; set; }

        private void SetClockTimer()
        {
            // Any earlier timer is stopped first, so only one timer advances CurrentTime. The
            // label is first filled one second after the start.
            StopClockTimerCmd.Execute(null);
            // Create a timer with a second interval.
            ClockTimer = new System.Timers.Timer(1000)
            {
                Enabled = true,
                AutoReset = true
            };
            ClockTimer.Elapsed += OnClockTimedEvent;
        }

        /// <summary>
        /// Runs on a timer thread, so the label is set on the main thread. The time is advanced
        /// locally once per second instead of being read again from the server, so it may drift
        /// away from it.
        /// </summary>
        private void OnClockTimedEvent(Object source, ElapsedEventArgs e)
        {
            CurrentTime = CurrentTime.AddSeconds(1);
            Device.BeginInvokeOnMainThread(() => CurrentTimeLbl = CurrentTime.ToString("H:mm:ss"));
        }

        /// <summary>
        /// The timer reference is not cleared, so later calls stop and dispose the same instance
        /// again.
        /// </summary>
        public Command StopClockTimerCmd => new Command(() =>
        {
            if (ClockTimer != null)
            {
                ClockTimer.Stop();
                ClockTimer.Dispose();
            }
        });

        public string AnnotationsLbl => "Annotazioni:";

        public string AnnotationsPlaceholder => "Inserisci eventuali annotazioni";

        public string Annotations
        {
            get => _annotations;
            set => SetProperty(ref _annotations, value);
        }

        #endregion

        #region Add Timb

        private bool TimbLuogoLavRequired { get; set; }

        public double PresTermLuoghiLavKmMaxDistance { get; set; }

        private List<PresTermDto> GeolocalizedPresTermList { get; set; }

        private bool GeolocalizedTimbServiceActive { get; set; }

        public string EntranceLbl => "ENTRATA";

        public string ExitLbl => "USCITA";

        public string ManualTimbLbl => "Timbratura manuale";

        /// <summary>
        /// It asks for a high-accuracy fix with a 10-second timeout. Each known failure is rethrown
        /// with an Italian message, which AddTimbCmd shows through ex.Message.
        /// </summary>
        private async Task<Location> GetCurrentLocationAsync()
        {
            Location location = null;
            try
            {
                location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10)));
                // A null fix is turned into an exception here, so the general catch below logs it
                // and reports the generic error.
                if (location == null) throw new Exception();
            }
            catch (FeatureNotSupportedException)
            {
                throw new Exception("Localizzazione non supportata");
            }
            catch (FeatureNotEnabledException)
            {
                throw new Exception("Localizzazione non attiva");
            }
            catch (PermissionException)
            {
                throw new Exception("Permessi di localizzazione non concessi");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Errore generico di localizzazione");
                throw new Exception("Errore generico di localizzazione");
            }
            // A position from a mock provider is refused. This runs after the try, so its message
            // reaches the caller unchanged.
            if (location?.IsFromMockProvider == true) 
            {
                throw new Exception("La posizione corrente risulta impostata forzatamente");
            }
            return location;
        }
        
        /// <summary>
        /// It returns the terminals within PresTermLuoghiLavKmMaxDistance of the location, nearest
        /// first. A null location gives an empty list. If the terminal list is still empty, it is
        /// loaded here first.
        /// </summary>
        private async Task<List<PresTermDto>> GetNearbyPresTermByLocationAsync(Location location)
        {
            List<PresTermDto> nearbyPresTermList = new List<PresTermDto>();
            if (location != null)
            {
                try
                {
                    if (GeolocalizedPresTermList == null || !GeolocalizedPresTermList.Any())
                    {
                        await LoadGeolocalizedPresTermList();
                    }
                    foreach (var presTerm in GeolocalizedPresTermList)
                    {
                        // Only terminals with both Latitude and Longitude are kept, so both can be
                        // read with .Value here.
                        var distanzaInKm = Location.CalculateDistance(location, (double)presTerm.Latitude.Value, (double)presTerm.Longitude.Value, DistanceUnits.Kilometers);
                        if (distanzaInKm <= PresTermLuoghiLavKmMaxDistance)
                        {
                            // Distances under 1 km are shown as whole metres, truncated: 0.4567 km
                            // gives "456 m". Larger ones are rounded to two decimals: 1.23456 km
                            // gives "1.23 km".
                            var distance = string.Empty;
                            if (distanzaInKm < 1)
                            {
                                distance += $"{Math.Truncate(distanzaInKm * 1000)} m";
                            }
                            else
                            {
                                distance += $"{Math.Round(distanzaInKm, 2)} km";
                            }
                            // Distance and description are written onto the shared DTOs in
                            // GeolocalizedPresTermList, so later lookups by IDTerm see them too.
                            presTerm.Distance = distanzaInKm;
                            presTerm.DistanceDescription = distance;
                            nearbyPresTermList.Add(presTerm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown only as a toast. Terminals gathered before the failure are
                    // still returned.
                    Log.Error(ex, "Errore durante l'ottenimento dei Luoghi disponibili");
                    await Application.Current.MainPage.DisplayToastAsync("Errore durante l'ottenimento dei Luoghi disponibili");
                }
            }
            return nearbyPresTermList.OrderBy(x => x.Distance.GetValueOrDefault()).ToList();
        }

        private PresTermDto SelectedPresTerm { get; set; }

        /// <summary>
        /// The bool parameter is true for an entrance. The branches are: no terminal nearby and one
        /// required gives an error; no terminal and none required asks for confirmation; exactly
        /// one nearby and required sends at once; anything else opens the picker.
        /// </summary>
        public Command<bool> AddTimbCmd => new Command<bool>(
            async (entrance) =>
            {
                IsLoadingData = true;
                Location currentLocation = null;
                try
                {
                    currentLocation = await GetCurrentLocationAsync();
                    var nearbyPresTermList = await GetNearbyPresTermByLocationAsync(currentLocation);
                    // Loading is switched off before any dialog or picker, so the page is not
                    // blocked while the user decides.
                    IsLoadingData = false;
                    if (!nearbyPresTermList.Any())
                    {
                        if (TimbLuogoLavRequired)
                        {
                            throw new Exception("Non sono stati rilevati Terminali nelle vicinanze");
                        }
                        else
                        {
                            if (await Application.Current.MainPage.DisplayAlert("Attenzione", "Non sono stati rilevati Terminali nelle vicinanze", "TIMBRA COMUNQUE", "ANNULLA"))
                            {
                                await AddTimbAsync(entrance, currentLocation);
                            }
                        }
                    }
                    else
                    {
                        if (nearbyPresTermList.Count == 1 && TimbLuogoLavRequired)
                        {
                            await AddTimbAsync(entrance, currentLocation, nearbyPresTermList.First());
                        }
                        else
                        {
                            SelectPresTermPage selectPresTermPage = new SelectPresTermPage(nearbyPresTermList, TimbLuogoLavRequired);
                            var context = (SelectPresTermViewModel)selectPresTermPage.BindingContext;
                            // These handlers run after this command's try has finished, so their
                            // errors are caught by ShowAddTimbErrorsAsync instead. The terminal is
                            // looked up again by IDTerm in the full list, and the picker modal is
                            // popped first.
                            context.PresTermSelected += async (sender, e) => await ShowAddTimbErrorsAsync(() => AddTimbAsync(entrance, currentLocation, GeolocalizedPresTermList.FirstOrDefault(x => x.IDTerm == e.IDTerm), popModal: true));
                            context.TimbWithoutTermSelected += async (sender, e) => await ShowAddTimbErrorsAsync(() => AddTimbAsync(entrance, currentLocation, popModal: true));
                            await Navigation.PushModalAsync(new NavigationPage(selectPresTermPage));
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsLoadingData = false;
                    Log.Error(ex, "Errore durante il tentativo di inserimento di una Timbratura");
                    await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "OK");
                }
            });

        /// <summary>
        /// A failed clock-in is shown to the user and gives the buttons back.
        /// </summary>
        private async Task ShowAddTimbErrorsAsync(Func<Task> addTimb)
        {
            try
            {
                await addTimb();
            }
            catch (Exception ex)
            {
                IsLoadingData = false;
                Log.Error(ex, "Errore durante il tentativo di inserimento di una Timbratura");
                await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "OK");
            }
        }

        /// <summary>
        /// When popModal is true, the picker is closed before sending. On any failure it throws,
        /// and IsLoadingData stays true until the caller's catch resets it.
        /// </summary>
        private async Task AddTimbAsync(bool entrance, Location currentLocation, PresTermDto presTerm = null, DateTime? date = null, bool popModal = false)
        {
            SelectedPresTerm = presTerm;
            if (popModal)
            {
                await Navigation.PopModalAsync();
            }
            IsLoadingData = true;
            // Verso is "E" or "U". Terminale stays empty unless a terminal with a positive IDTerm
            // was chosen. Coordinates are sent only when the GEOLOCAL service is active for the
            // employee.
            var timb = new TimbDto
            {
                IDDipWeb = User.IdDipWeb,
                Verso = entrance ? "E" : "U",
                Terminale = SelectedPresTerm?.IDTerm > 0 ? SelectedPresTerm.IDTerm.ToString() : string.Empty,
                IDLuogoLav = SelectedPresTerm?.IDLuogoLav,
                Causale = SelectedPresCau?.IDPresCau,
                Annotazioni = Annotations,
                Latitude = GeolocalizedTimbServiceActive ? (decimal?)currentLocation?.Latitude : null,
                Longitude = GeolocalizedTimbServiceActive ? (decimal?)currentLocation?.Longitude : null
            };
            // Only manual entries carry a date. Seconds are not set, and the entry is marked
            // IsManual.
            if (date.HasValue)
            {
                timb.Anno = date.Value.Year.ToString();
                timb.Mese = date.Value.Month.ToString();
                timb.Giorno = date.Value.Day.ToString();
                timb.Ore = date.Value.Hour.ToString();
                timb.Minuti = date.Value.Minute.ToString();
                timb.IsManual = true;
            }
            var result = await _timbService.SendTimb(timb);
            // A null result counts as an error. The server's description is preferred as the
            // message, and the cause and annotations are kept so the user can retry.
            if (result?.Error ?? true)
            {
                throw new Exception(result?.ErrorDescription ?? "Errore durante l'inserimento della Timbratura");
            }
            SelectedPresCau = null;
            Annotations = string.Empty;
            // The refresh is not awaited, so the confirmation below may appear before the list
            // updates.
            RefreshTimbListCmd.Execute(null);
            IsLoadingData = false;
            Vibration.Vibrate();
            // The message gives the direction, adds the date only for manual entries, and uses the
            // hour and minute returned by the server.
            var resultString = $"Timbratura di {(entrance ? "entrata" : "uscita")} {(date.HasValue ? " relativa al " + date.Value.ToShortDateString() : string.Empty)} inserita correttamente con orario {result.Data.Ore}:{result.Data.Minuti}";
            if (SelectedPresTerm != null)
            {
                resultString += $" presso {SelectedPresTerm.Descriz}";
            }
            await Application.Current.MainPage.DisplayAlert(string.Empty, resultString, "OK");
            // The chosen terminal is cleared only after the alert is closed, because the message
            // above reads its description.
            SelectedPresTerm = null;
        }

        public Command AddManualTimbCmdAsync => new Command(
            async () =>
            {
                // The picker gets every geolocated terminal, not only the nearby ones, and its
                // third argument switches it to manual entry.
                SelectPresTermPage selectPresTermPage = new SelectPresTermPage(GeolocalizedPresTermList, TimbLuogoLavRequired, true);
                var context = (SelectPresTermViewModel)selectPresTermPage.BindingContext;
                context.AddManualTimb += async (sender, e) => await ShowAddTimbErrorsAsync(async () =>
                {
                    // The location is still read for a manual entry, so a location failure stops
                    // it. The date is built from the page's strings with seconds set to 0, and a
                    // value out of range throws.
                    var currentLocation = await GetCurrentLocationAsync();
                    var date = new DateTime(Convert.ToInt32(e.Anno), Convert.ToInt32(e.Mese), Convert.ToInt32(e.Giorno), Convert.ToInt32(e.Ore), Convert.ToInt32(e.Minuti), 0);
                    // The direction is matched without regard to case. The terminal is found by
                    // comparing IDTerm as a string, and no match means no terminal.
                    await AddTimbAsync(e.Verso.ToUpper() == "E", currentLocation, GeolocalizedPresTermList.FirstOrDefault(x => x.IDTerm.ToString() == e.Terminale), date, popModal: true);
                });
                await Navigation.PushModalAsync(new NavigationPage(selectPresTermPage));
            });

        public string ShowAllTimbLblTxt => "Visualizza tutte";

        /// <summary>
        /// The relative address of the full entry list is fetched first, then shown in a modal web
        /// view.
        /// </summary>
        public Command ShowAllTimbCmdAsync => new Command(
            async () => await Navigation.PushModalAsync(new NavigationPage(new ExampleWebView(await _timbService.GetTimbPageRelativeUrlAsync(), false)))
        );

        #endregion

    }

}
