/*
 * A view model for a form that creates an authorization request. The user picks a reason, a period
 * type, dates, times and a note, and SaveCommand sends them through RicAutService. Setting
 * SelectedPresCau rebuilds the period-type list from that reason's allowed ids and from
 * FlagMPSupported, which the constructor fills asynchronously. Setting SelectedTipoPeriodo shows
 * or hides the end date and time fields and resets whichever values are hidden. SaveRequest may
 * stop to open a modal page for selecting or creating a leave-of-absence record, and that page's
 * event sets LeaveOfAbsenceId and runs SaveRequest again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using UfficioWebMobileApp.ClientServerShared;
using System.Xml.Serialization;
using Matcha.BackgroundService;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using UfficioWebMobile.Shared;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class CreateNewRicViewModel : ViewModel
    {
        #region Private Properties
        /// <summary>
        /// When true and RicAuthSaved has a handler, a successful save raises that event and does
        /// not send the close-dialog message.
        /// </summary>
        private bool _isFromCalendar { get; set; }
        private UfficioWebProxy client;
        SessionService sessionService;
        private string note;
        private PresCauService presCauService;
        private RicAutService ricAutService;
        private ObservableCollection<TipoPeriodoModel> tipoPeriodoList;
        ObservableCollection<PresCauDto> presCauList;
        PresCauDto selectedPresCau;
        TipoPeriodoModel selectedTipoPeriodo;
        bool dtToIsVisible;
        bool timeIsVisible;
        DateTime dtFrom;
        DateTime dtTo;
        TimeSpan timeFrom;
        TimeSpan timeTo;
        #endregion
        #region Public Methods 
        /// <summary>
        /// SelectedTipoPeriodo is set before DtFrom, so DtFrom's setter already copies the start
        /// date into DtTo. The flag check is started but not awaited, so the constructor returns
        /// before FlagMPSupported has a value.
        /// </summary>
        public CreateNewRicViewModel(DateTime? preselectedDate = null, bool isFromCalendar = false)
        {
            _isFromCalendar = isFromCalendar;

            client = Resolver.Resolve<UfficioWebProxy>();
            sessionService = Resolver.Resolve<SessionService>();
            this.presCauService = Resolver.Resolve<PresCauService>();
            this.ricAutService = Resolver.Resolve<RicAutService>();
            SelectedTipoPeriodo = TipoPeriodoModel.InteraGiornata;
            
            DtFrom = preselectedDate.HasValue ? preselectedDate.Value : DateTime.Now;
            DtTo = preselectedDate.HasValue ? preselectedDate.Value : DateTime.Now;
            TimeFrom = new TimeSpan(0, 0, 0);
            TimeTo = new TimeSpan(0, 0, 0);
            // IsLoadingData is also cleared inside SaveRequest before any alert or modal opens, so
            // the spinner does not cover those dialogs; this line clears it in the remaining
            // cases.
            SaveCommand = new Command(async () =>
            {
                IsLoadingData = true;
                await SaveRequest();
                IsLoadingData = false;
            });

            InitializeFlagMPSupportCmdAsync.Execute(null);
        }

        /// <summary>
        /// Validates the form, resolves any leave-of-absence record the reason needs, then either
        /// opens a modal and returns without saving, or saves and closes the form or notifies the
        /// caller. Exceptions are caught here, which keeps the async void event handlers below from
        /// failing unobserved.
        /// </summary>
        private async Task SaveRequest()
        {
            try
            {
                // Both checks show the same alert and leave the form open so the user can finish
                // filling it in.
                if (SelectedPresCau == null)
                {
                    MessagingCenter.Send<MvvmDisplayAlertMessage>(new MvvmDisplayAlertMessage() { Message = "Completare tutti i dati" }, MvvmDisplayAlertMessage.DisplayAlert);
                    return;
                }
                if (SelectedTipoPeriodo == null)
                {
                    MessagingCenter.Send<MvvmDisplayAlertMessage>(new MvvmDisplayAlertMessage() { Message = "Completare tutti i dati" }, MvvmDisplayAlertMessage.DisplayAlert);
                    return;
                }

                // Starts empty so that the Any() check below is false whenever the lookup is
                // skipped.
                var leaveOfAbsenceList = Enumerable.Empty<LeaveOfAbsenceDto>().ToList();

                // Se la causale richiede pratica di congedo e la pratica di congedo non è stata ancora passata...
                if (this.SelectedPresCau?.LeaveOfAbsenceTypeId != null && LeaveOfAbsenceId == null)
                {
                    // Only records of the reason's leave type with a State of zero or more count.
                    // If exactly one matches, it is linked automatically. If two or more match,
                    // LeaveOfAbsenceId stays null and the list is offered for selection below.
                    var leaveOfAbsenceService = Resolver.Resolve<LeaveOfAbsenceService>();

                    // Recuperiamo le eventuali pratiche di congedo pertinenti a questa causale nell'intervallo
                    leaveOfAbsenceList = (await leaveOfAbsenceService.GetLeaveOfAbsenceByDipAsync(User.IdDipWeb, DtFrom.Date, DtTo.Date))
                        .Where(x => x.LeaveOfAbsenceTypeId == this.selectedPresCau.LeaveOfAbsenceTypeId
                            && x.State >= 0).ToList();

                    // Se c’è solo una pratica di congedo compatibile...
                    if (leaveOfAbsenceList.Count == 1)
                    {
                        // Associa direttamente quella pratica alla richiesta
                        LeaveOfAbsenceId = leaveOfAbsenceList.First().Id;
                    }
                }

                // Se la causale prevede la creazione di una pratica di congedo precedente e non l'ha ancora
                //    ricevuta...
                if (this.SelectedPresCau.LeaveOfAbsenceTypePriorRequest && LeaveOfAbsenceId == null)
                {
                    // Every branch in this block ends in the return below, so nothing is saved on
                    // this pass. The save happens only when a modal event sets LeaveOfAbsenceId
                    // and calls SaveRequest again.
                    this.IsLoadingData = false;

                    // Se ci sono pratiche di congedo già disponibili...
                    if (leaveOfAbsenceList.Any())
                    {
                        // The handler is attached before the page is pushed, so a selection made
                        // in the modal reaches OnLeaveOfAbsenceSelected.
                        var page = new Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence.SelectLeaveOfAbsencePage(leaveOfAbsenceList);

                        var viewModel = (Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence.SelectLeaveOfAbsenceViewModel)page.BindingContext;
                        viewModel.LeaveOfAbsenceSelected += OnLeaveOfAbsenceSelected;

                        // Apri la finestra di selezione della pratica
                        await this.Navigation.PushModalAsync(new NavigationPage(page));
                    }
                    else if (selectedPresCau.IsLeaveOfAsenceTypeManagedByCompany)
                    {
                        // When the record must be entered by the personnel office, the user only
                        // sees an alert. No request is saved and the form stays open.
                        await global::Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione",
                            "Questa Richiesta prevede una Pratica di congedo di tipo " + this.selectedPresCau.LeaveOfAbsenceTypeDescription
                            + " che dev'essere inserito dall'ufficio del personale", "OK");
                    }
                    else
                    {
                        // Avvisa che dovrà inserire la pratica dopo aver finito
                        await global::Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione",
                            "Questa Richiesta prevede una Pratica di congedo di tipo " + this.selectedPresCau.LeaveOfAbsenceTypeDescription,
                            "Inserisci Pratica");

                        // Apri la finestra di inserimento della pratica di congedo
                        var page = new Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence.LeaveOfAbsencePage
                            (this.selectedPresCau.LeaveOfAbsenceTypeId.Value, DtFrom.Date, DtTo.Date);

                        // The creation page is prefilled with the reason's leave type and the
                        // request's date range. Its save event re-enters SaveRequest through
                        // OnLeaveOfAbsenceSaved.
                        var viewModel = (Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence.LeaveOfAbsenceViewModel)page.BindingContext;
                        viewModel.LeaveOfAbsenceSaved += OnLeaveOfAbsenceSaved;

                        await this.Navigation.PushModalAsync(new NavigationPage(page));
                    }

                    return;
                }
                // LeaveOfAbsenceId may still be null here when the reason needs no record, or
                // needs one without requiring it before the request.
                await ricAutService.NewRicAut(DtFrom, DtTo, TimeFrom, TimeTo, SelectedTipoPeriodo.Id, selectedPresCau.IDPresCau, Note, LeaveOfAbsenceId);

                // Se la causale richiede pratica di congedo, si è inserito senza doverne passare una
                if (LeaveOfAbsenceId == null && SelectedPresCau.LeaveOfAbsenceTypeId != null)
                {
                    // The request is already saved at this point, so both branches close the form.
                    // They differ only in whether the user is offered to create the missing
                    // record.
                    this.IsLoadingData = false;

                    if (selectedPresCau.IsLeaveOfAsenceTypeManagedByCompany)
                    {
                        await global::Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione",
                            "Questa Richiesta prevede una Pratica di congedo di tipo " + this.selectedPresCau.LeaveOfAbsenceTypeDescription
                            + " che dev'essere inserito dall'ufficio del personale", "OK");

                        MessagingCenter.Send<MvvmCloseDialog>(new MvvmCloseDialog(), MvvmCloseDialog.CloseDialog);

                        return;
                    }
                    else
                    {
                        // Avvisa che dovrà inserire la pratica dopo aver finito
                        bool confirmCreateNow = await global::Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Richiesta inserita correttamente",
                            "Questa Richiesta prevede una Pratica di congedo di tipo " + this.selectedPresCau.LeaveOfAbsenceTypeDescription,
                            "Inserisci Pratica", "Non ora");

                        // The form closes whatever the user answers. NewLeaveOfAbsenceRequested is
                        // raised only when the user picks "Inserisci Pratica".
                        MessagingCenter.Send<MvvmCloseDialog>(new MvvmCloseDialog(), MvvmCloseDialog.CloseDialog);

                        if (confirmCreateNow)
                        {
                            this.NewLeaveOfAbsenceRequested?.Invoke(this, EventArgs.Empty);
                        }
                    }

                    return;
                }

                // Se il calendario ha richiesto la creazione...
                if (this._isFromCalendar && this.RicAuthSaved != null)
                {
                    // Segnaliamolo
                    this.RicAuthSaved(this, DtFrom);
                    // The calendar path returns before the close-dialog message is sent.
                    return;
                }

                // This is the plain success path: no leave-of-absence record is pending and no
                // calendar handler is set.
                MessagingCenter.Send<MvvmCloseDialog>(new MvvmCloseDialog(), MvvmCloseDialog.CloseDialog);

            }
            catch (Exception ex)
            {
                // Any failure, whether from a service call, navigation or an alert, resets the
                // spinner and shows the exception message. The form stays open for a retry.
                this.IsLoadingData = false;
                MessagingCenter.Send<MvvmDisplayAlertMessage>(new MvvmDisplayAlertMessage() { Message = ex.Message }, MvvmDisplayAlertMessage.DisplayAlert);
            }

        }

        public ICommand SaveCommand
        { private set; get; }

        public ObservableCollection<TipoPeriodoModel> TipoPeriodoList
        {
            get
            {
                return tipoPeriodoList;
            }
            set
            {
                tipoPeriodoList = value;
                OnPropertyChanged(nameof(TipoPeriodoList));
            }
        }   
        public ObservableCollection<PresCauDto> PresCauList
        {
            get
            {
                return presCauList;
            }
            set
            {
                presCauList = value;
                OnPropertyChanged(nameof(PresCauList));
            }
        }

        /// <summary>
        /// Set by SelectedTipoPeriodo; it is true only for PiuGiornate.
        /// </summary>
        public bool DtToIsVisible
        {
            get
            {
                return dtToIsVisible;
            }
            set
            {
                dtToIsVisible = value;
                OnPropertyChanged(nameof(DtToIsVisible));
            }
        }

        public bool TimeIsVisible
        {
            get
            {
                return timeIsVisible;
            }
            set
            {
                timeIsVisible = value;
                OnPropertyChanged(nameof(TimeIsVisible));
            }
        }   
        /// <summary>
        /// Once a period type is selected, every change of the start date also overwrites the end
        /// date, even for PiuGiornate. For example, with DtTo on the 10th, setting DtFrom to the
        /// 5th moves DtTo to the 5th, so the end date must be chosen after the start date.
        /// </summary>
        public DateTime DtFrom
        {
            get
            {
                return dtFrom;
            }
            set
            {
                dtFrom = value;
                if(SelectedTipoPeriodo != null)
                {
                    DtTo = DtFrom;
                }
                OnPropertyChanged(nameof(DtFrom));
            }
        }
        public DateTime DtTo
        {
            get
            {
                return dtTo;
            }
            set
            {
                dtTo = value;
                OnPropertyChanged(nameof(DtTo));
            }
        }

        public TimeSpan TimeFrom
        {
            get
            {
                return timeFrom;
            }
            set
            {
                timeFrom = value;
                OnPropertyChanged(nameof(TimeFrom));
            }
        }
        public TimeSpan TimeTo
        {
            get
            {
                return timeTo;
            }
            set
            {
                timeTo = value;
                OnPropertyChanged(nameof(TimeTo));
            }
        }
        public string Note
        {
            get
            {
                return note;
            }
            set
            {
                note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        /// <summary>
        /// Congedo a cui questa richiesta è collegata, se esiste
        /// </summary>
        public Guid? LeaveOfAbsenceId { get; set; }

        /// <summary>
        /// Raised with DtFrom after a save, but only when the view model was created from the
        /// calendar.
        /// </summary>
        public EventHandler<DateTime> RicAuthSaved { get; set; }

        /// <summary>
        /// Stays false until the asynchronous check started in the constructor completes. A reason
        /// selected before that still has Mattino and Pomeriggio filtered out.
        /// </summary>
        private bool FlagMPSupported { get; set; }

        /// <summary>
        /// The expression body builds a new Command on each access. The constructor executes it
        /// once.
        /// </summary>
        private Command InitializeFlagMPSupportCmdAsync =>
        new Command(async () =>
        {
            FlagMPSupported = await ricAutService.CheckFlagMPSupportMinimumVersionAsync("");
        });

        /// <summary>
        /// The period list is rebuilt from TipoPeriodoModel.GetAll(). Mattino and Pomeriggio are
        /// dropped when FlagMPSupported is false, and a type is kept only if its Id, cast to int,
        /// appears in the reason's TipiPeriodo. For example, if the reason allows InteraGiornata
        /// and Mattino and the flag is false, only InteraGiornata is kept. SelectedTipoPeriodo
        /// itself is not changed here.
        /// </summary>
        public PresCauDto SelectedPresCau
        {
            get
            {
                return selectedPresCau;
            }
            set
            {
                selectedPresCau = value;
                List<TipoPeriodoModel> temporaryTipoPeriodoList = TipoPeriodoModel.GetAll().ToList();

                if (!FlagMPSupported)
                {
                    temporaryTipoPeriodoList = temporaryTipoPeriodoList.Where(x => x != TipoPeriodoModel.Mattino && x != TipoPeriodoModel.Pomeriggio).ToList();
                }

                IEnumerable<TipoPeriodoModel> listaFiltrata = from t in temporaryTipoPeriodoList where selectedPresCau.TipiPeriodo.Contains((int)t.Id) select t;

                TipoPeriodoList = new ObservableCollection<TipoPeriodoModel>(listaFiltrata.ToList());
                OnPropertyChanged("SelectedPresCau");
            }
        }
        /// <summary>
        /// Only PiuGiornate shows the end date. Any other type hides it and copies DtFrom into
        /// DtTo, which makes it a one-day request. Only AlcuneOre shows the times. Any other type
        /// sets both to zero, so those requests are saved with zero times.
        /// </summary>
        public TipoPeriodoModel SelectedTipoPeriodo
        {
            get
            {
                return selectedTipoPeriodo;
            }
            set
            {
                selectedTipoPeriodo = value;
                OnPropertyChanged(nameof(SelectedTipoPeriodo));
                if (SelectedTipoPeriodo != null)
                {
                    if(SelectedTipoPeriodo.Id == TipoPeriodoModel.PiuGiornate.Id)
                    {
                        DtToIsVisible = true;
                    }
                    else
                    {
                        DtToIsVisible = false;
                        DtTo = DtFrom;
                    }
                    if(SelectedTipoPeriodo.Id == TipoPeriodoModel.AlcuneOre.Id)
                    {
                        TimeIsVisible = true;
                    }
                    else
                    {
                        TimeIsVisible = false;
                        TimeFrom = TimeSpan.Zero;
                        TimeTo = TimeSpan.Zero;
                    }
                }
            }
        }

        /// <summary>
        /// Richiesta di creare una pratica di congedo
        /// </summary>
        public EventHandler NewLeaveOfAbsenceRequested { get; set; }

        #endregion

        #region Private Methods 
        ///<Summary>
        ///Get and set record list from and in to the ObservableCollection 
        ///</Summary>
        public Command RefreshCmd =>
        new Command(async () =>
        {
            // LoadCau catches its own exceptions, so the loading flag is always cleared. On
            // failure the list becomes empty.
            IsLoadingData = true;
            PresCauList = await LoadCau();
            IsLoadingData = false;
        });

        public async System.Threading.Tasks.Task<ObservableCollection<PresCauDto>> LoadCau()
        {
            try
            {
                var dataList = (await presCauService.GetAllPerCau()).ToList();

                // Keeps the user's requests that start no later than one month from today and have
                // an end date no earlier than one month ago. It then groups them by upper-cased
                // reason id, which gives one key per reason in order of first appearance, and
                // reverses that order.
                List<string> popular = (await ricAutService.GetDipRicAuth(
                    User.IdDipWeb, false)).Where(x => x.DataInizio <= DateTime.Today.AddMonths(1)
                                                                     && (x.DataFine != null && x.DataFine >= DateTime.Today.AddMonths(-1))).GroupBy(x => x.IDPresCau.ToUpper(), x => x.IDPresCau.ToUpper(), (key, g) => key).Reverse().ToList();

                // Each matching reason is moved to the front in turn. Because the list was
                // reversed, the reason that appeared first ends up on top. For example, request
                // ids A, B, A, C give keys A, B, C, reversed to C, B, A, and the moves leave A, B,
                // C at the head of the list. The comparison ignores case.
                foreach (var p in popular)
                {
                    var pcau = dataList.FirstOrDefault(x => (x.IDPresCau.ToUpper() == p.ToUpper()));
                    if (pcau != null)
                    {
                        dataList.Remove(pcau);
                        dataList.Insert(0, pcau);
                    }
                }               

                return new ObservableCollection<PresCauDto>(dataList);
            }
            catch (Exception ex)
            {
                // Any failure, in either call, shows an empty reason list and its message.
                await LogExceptionAndShowToastAsync(ex, ex.Message);
                return new ObservableCollection<PresCauDto>();
            }
        }

        /// <summary>
        /// Gestione evento di segnalazione congedo salvato
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="leaveOfAbsenceId">Id del congedo appena salvato</param>
        protected async void OnLeaveOfAbsenceSaved(object sender, Guid leaveOfAbsenceId)
        {
            // With LeaveOfAbsenceId now set, SaveRequest skips the lookup and the prior-request
            // block and saves the request linked to the new record.
            this.LeaveOfAbsenceId = leaveOfAbsenceId;
            await SaveRequest();
        }

        /// <summary>
        /// Gestione evento di congedo selezionato
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="leaveOfAbsenceId">Id del congedo selezionato</param>
        protected async void OnLeaveOfAbsenceSelected(object sender, Guid leaveOfAbsenceId)
        {
            // Works like OnLeaveOfAbsenceSaved, but the id comes from the selection page.
            // IsLoadingData is not set to true for this second pass.
            this.LeaveOfAbsenceId = leaveOfAbsenceId;
            await SaveRequest();
        }

        #endregion
    }
}
