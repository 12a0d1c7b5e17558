/*
 * Shows a week-by-week agenda for the current user, User.IdDipWeb. The constructor resolves the
 * data services and sets a navigation window from the first day of last month to the last day of
 * next month. It then starts a load that checks which services are enabled for the user.
 * LoadWeekDataAsync fetches the enabled sources for a Monday-to-Sunday range into shared lists,
 * and GetCalendarDay turns those lists into one CalendarDayItem per day with text summaries.
 * Tapping a day opens an action page whose choices open editor pages; their save events pop back
 * and reload the affected week.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Str;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.TaskTipoAtt;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using UfficioWebMobile.Shared;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Calendar
{
    /// <summary>
    /// Bound as a page's view model: the public properties and commands are what the page uses,
    /// while the private flags and lists are state that LoadDataAsync writes and that
    /// GetCalendarDay and the day-selection handler read.
    /// </summary>
    public class CalendarViewModel : ViewModel
    {
        /// <summary>
        /// Each service is resolved once in the constructor and reused for every week load.
        /// </summary>
        DipService _dipService;
        PresCartWebService _presCartWebService;
        RicAutService _ricAuthService;
        ActService _actService;
        TaskService _taskService;
        ObservableCollection<CalendarDayItem> _calendarDays;
        CalendarDayItem _selectedCalendarDay;
        /// <summary>
        /// Backing fields for the three navigation flags; SetNavigationState rewrites all three
        /// each time a week is built.
        /// </summary>
        bool _isBackBtnEnabled;
        bool _isCurrentWeekBtnDisabled;
        bool _isForwardBtnEnabled;

        /// <summary>
        /// Sets up everything GetCalendarDay and the commands depend on before starting the first
        /// load.
        /// </summary>
        public CalendarViewModel()
        {
            _dipService = Resolver.Resolve<DipService>();
            _presCartWebService = Resolver.Resolve<PresCartWebService>();
            _ricAuthService = Resolver.Resolve<RicAutService>();
            _actService = Resolver.Resolve<ActService>();
            _taskService = Resolver.Resolve<TaskService>();
            Title = "Agenda";
            // Window bounds, traced: if today is in month 3, AddMonths(-1) lands in month 2 and
            // the bound becomes day 1 of month 2. Month 4 gives DaysInMonth 30, so the forward
            // bound is day 30 of month 4. AddMonths also rolls across year ends.
            var previousMonthStart = DateTime.Today.AddMonths(-1);
            PreviousMonthStart = new DateTime(previousMonthStart.Year, previousMonthStart.Month, 1);
            var followingMonthEnd = DateTime.Today.AddMonths(1);
            FollowingMonthEnd = new DateTime(followingMonthEnd.Year, followingMonthEnd.Month, DateTime.DaysInMonth(followingMonthEnd.Year, followingMonthEnd.Month));
            // The lists start empty rather than null, so GetCalendarDay can filter them for any
            // source that is disabled or was never loaded.
            CalendarDays = new ObservableCollection<CalendarDayItem>();
            PresCartWebGGList = new List<PresCartWebGGDto>();
            RicAuthList = new List<PresRicAuthDto>();
            ActList = new List<ActDto>();
            RendTempoStrList = new List<PresGGRendTempoDto>();
            RendTempoIndList = new List<PresGGRendTempoDto>();
            TaskDipList = new List<TaskDipDto>();
            TaskGGDipProgList = new List<TaskGGDipDto>();
            TaskGGDipConsList = new List<TaskGGDipDto>();            
            // Execute does not wait for the async lambda, so the constructor returns while the
            // service checks and the first week load are still running.
            InitialLoadAsyncCmd.Execute(DateHelpers.StartOfWeek(DateTime.Today, DayOfWeek.Monday));
        }

        DateTime PreviousMonthStart { get; set; }
        DateTime FollowingMonthEnd { get; set; }
        public ObservableCollection<CalendarDayItem> CalendarDays { get => _calendarDays; set => SetProperty(ref _calendarDays, value); }
        public CalendarDayItem SelectedCalendarDay { get => _selectedCalendarDay; set => SetProperty(ref _selectedCalendarDay, value); }
        public bool IsBackBtnEnabled { get => _isBackBtnEnabled; set => SetProperty(ref _isBackBtnEnabled, value); }
        public bool IsCurrentWeekBtnDisabled { get => _isCurrentWeekBtnDisabled; set => SetProperty(ref _isCurrentWeekBtnDisabled, value); }
        public bool IsForwardBtnEnabled { get => _isForwardBtnEnabled; set => SetProperty(ref _isForwardBtnEnabled, value); }

        /// <summary>
        /// Which data sources LoadDataAsync queries. The initial load sets them once; a flag whose
        /// check never completes stays false, and that source is skipped.
        /// </summary>
        bool IsCartWebActive { get; set; }
        bool IsRicAuthActive { get; set; }
        bool IsActActive { get; set; }
        bool IsRendTempoStrActive { get; set; }
        bool IsTaskStrEnabled { get; set; }
        bool IsRendTempoIndActive { get; set; }
        bool IsTaskActive { get; set; }
        /// <summary>
        /// Per-week data, replaced whole by LoadDataAsync. RicAuthList is fetched without a date
        /// range and filtered per day in GetCalendarDay.
        /// </summary>
        List<PresCartWebGGDto> PresCartWebGGList { get; set; }
        List<PresRicAuthDto> RicAuthList { get; set; }
        List<ActDto> ActList { get; set; }
        List<PresGGRendTempoDto> RendTempoStrList { get; set; }
        List<PresGGRendTempoDto> RendTempoIndList { get; set; }
        List<TaskDipDto> TaskDipList { get; set; }
        List<TaskGGDipDto> TaskGGDipProgList { get; set; }
        List<TaskGGDipDto> TaskGGDipConsList { get; set; }

        /// <summary>
        /// Each read of this property builds a new Command. The checks run one after another, so an
        /// exception stops the remaining ones and leaves them false. The week load after the
        /// finally block runs either way and always opens the week of today.
        /// </summary>
        Command<DateTime> InitialLoadAsyncCmd
        {
            get
            {
                return new Command<DateTime>(async (DateTime startDate) =>
                {
                    try
                    {
                        IsLoadingData = true;
                        IsCartWebActive = await _dipService.IsActiveServiceForDip(User.IdDipWeb, "CRTWEB");
                        IsRicAuthActive = await _dipService.IsActiveServiceForDip(User.IdDipWeb, "RAUTH");
                        IsActActive = await _dipService.IsActiveServiceForDip(User.IdDipWeb, "ACT");
                        IsRendTempoStrActive = await _dipService.IsActiveServiceForDip(User.IdDipWeb, "AUTSTL");
                        IsTaskStrEnabled = await _taskService.GetTaskStrEnabledSetting();
                        IsRendTempoIndActive = await _dipService.IsActiveServiceForDip(User.IdDipWeb, "RENDCONTIND");
                        IsTaskActive = await _dipService.IsActiveServiceForDip(User.IdDipWeb, "TASK");
                    }
                    catch (Exception ex)
                    {
                        await LogExceptionAndShowToastAsync(ex, "Errore durante il caricamento delle Richieste di Autorizzazione");
                    }
                    finally
                    {
                        IsLoadingData = false;
                    }
                    await LoadWeekDataAsync(DateHelpers.StartOfWeek(DateTime.Today, DayOfWeek.Monday));
                });
            }
        }

        /// <summary>
        /// Steps back seven days from the first shown day, so the range stays on Mondays.
        /// CalendarDays.First() needs at least one shown day.
        /// </summary>
        public Command LoadPreviousWeekAsyncCmd
        {
            get
            {
                return new Command(async () =>
                {
                    await LoadWeekDataAsync(CalendarDays.First().Date.AddDays(-7));
                });
            }
        }

        /// <summary>
        /// Jumps back to the week containing today, whatever week is shown.
        /// </summary>
        public Command LoadCurrentWeekAsyncCmd
        {
            get
            {
                return new Command(async () =>
                {
                    await LoadWeekDataAsync(DateHelpers.StartOfWeek(DateTime.Today, DayOfWeek.Monday));
                });
            }
        }

        /// <summary>
        /// Steps seven days forward from the first shown day, keeping Monday starts.
        /// </summary>
        public Command LoadFollowingWeekAsyncCmd
        {
            get
            {
                return new Command(async () =>
                {
                    await LoadWeekDataAsync(CalendarDays.First().Date.AddDays(7));
                });
            }
        }

        /// <summary>
        /// dateFrom is treated as the first day of the week; the range includes both ends, so
        /// AddDays(6) yields seven days in all.
        /// </summary>
        async Task LoadWeekDataAsync(DateTime dateFrom)
        {
            // The list is emptied only once the awaited load is in, and refilled at once: the
            // previous and next week commands read the first shown day, so a tap during a load
            // still finds one, and loads that overlap do not add their days twice.
            var dateTo = dateFrom.AddDays(6);
            await LoadDataAsync(dateFrom, dateTo);
            CalendarDays.Clear();
            // Adds exactly seven items, one per day from dateFrom through dateTo, each built from
            // the lists just loaded.
            while (dateFrom <= dateTo)
            {
                CalendarDays.Add(GetCalendarDay(dateFrom));
                dateFrom = dateFrom.AddDays(1);
            }
            SetNavigationState();
        }

        void SetNavigationState()
        {
            // Example: when the shown week contains the first day of last month, back is disabled.
            // Because weeks move in steps of seven from a Monday, that week is the earliest one
            // reachable.
            IsBackBtnEnabled = !CalendarDays.Any(x => x.Date == PreviousMonthStart);
            // Named as "disabled": it is true while today is among the shown days, since the
            // current-week jump would change nothing then.
            IsCurrentWeekBtnDisabled = CalendarDays.Any(x => x.Date == DateTime.Today);
            // Mirrors the back rule: forward stops at the week containing the last day of next
            // month.
            IsForwardBtnEnabled = !CalendarDays.Any(x => x.Date == FollowingMonthEnd);
        }

        /// <summary>
        /// Each enabled source is queried in turn and its list replaced. If one call throws, the
        /// lists already replaced hold the new range and the rest keep their earlier contents. The
        /// error is shown as a toast, and IsLoadingData is reset in the finally block.
        /// </summary>
        async Task LoadDataAsync(DateTime dateFrom, DateTime dateTo)
        {
            try
            {
                IsLoadingData = true;
                if (IsCartWebActive)
                {
                    PresCartWebGGList = (await _presCartWebService.GetPresCartWebGGByDip(User.IdDipWeb, dateFrom, dateTo)).ToList();
                }
                if (IsRicAuthActive)
                {
                    RicAuthList = (await _ricAuthService.GetDipRicAuth(User.IdDipWeb, false)).ToList();
                }
                if (IsActActive)
                {
                    ActList = (await _actService.GetActByDipAsync(User.IdDipWeb, dateFrom, dateTo)).ToList();
                }
                // Loaded when either setting is on. Entries that carry an IDTaskGGDip are dropped
                // here, so only those not tied to a task day remain.
                if (IsRendTempoStrActive || IsTaskStrEnabled)
                {
                    var rendTempoStr = await _presCartWebService.GetRendTempoStrByDip(User.IdDipWeb, dateFrom, dateTo);
                    RendTempoStrList = rendTempoStr.Where(x => x.IDTaskGGDip == null).ToList();
                }
                if (IsRendTempoIndActive)
                {
                    var rendTempoInd = await _presCartWebService.GetRendTempoIndByDip(User.IdDipWeb, dateFrom, dateTo);
                    RendTempoIndList = rendTempoInd.ToList();
                }
                if (IsTaskActive)
                {
                    var tasks = await _taskService.GetTaskDipByDip(User.IdDipWeb, dateFrom, dateTo);
                    // Only tasks with planned minutes are kept for the day summaries and for the
                    // TASK routing.
                    TaskDipList = tasks.Where(x => x.MinProg > 0).ToList();
                    var taskGGDipList = await _taskService.GetTaskGGDipByDip(User.IdDipWeb, dateFrom, dateTo);
                    // Planned entries are those with planned minutes and no MinCons. Consumed
                    // entries have MinCons or MinStr above zero. An entry with planned minutes,
                    // zero MinCons and some MinStr meets both filters and is listed twice.
                    TaskGGDipProgList = taskGGDipList.Where(x => x.MinProg > 0 && x.MinCons == 0).ToList();
                    TaskGGDipConsList = taskGGDipList.Where(x => x.MinCons > 0 || x.MinStr > 0).ToList();
                }
            }
            catch (Exception ex)
            {
                await LogExceptionAndShowToastAsync(ex, "Errore durante ottenimento dati del periodo");
            }
            finally
            {
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Builds one day's item by filtering every loaded list on currentDate. Each summary gets
        /// one " , " separated part per matching entry; RemoveInitialSeparator is then applied to
        /// the joined text. A day with no matches keeps the item's initial text.
        /// </summary>
        CalendarDayItem GetCalendarDay(DateTime currentDate)
        {
            CalendarDayItem calendarDay = new CalendarDayItem(currentDate);
            var dayItem = PresCartWebGGList.FirstOrDefault(x => x.PresGGData == currentDate);
            if (dayItem != null)
            {
                // Splits fractional hours into hours and minutes; a missing OreTEO counts as 0.
                // Example: 7.75 truncates to 7 and (0.75 × 60) rounds to 45, giving "ore previste
                // 7:45".
                int hours = (int)Math.Truncate(dayItem.OreTEO ?? 0.0f);
                int min = (int)Math.Round(((dayItem.OreTEO ?? 0.0f) - hours) * 60);
                calendarDay.OreTEODescription = $"ore previste {hours}:{min:00}";
                // Compared after ToUpper, so lowercase codes match too. The call needs a non-null
                // TipoFest on any day that has a cartellino entry.
                if (dayItem.TipoFest.ToUpper() == "F" || dayItem.TipoFest.ToUpper() == "P")
                {
                    calendarDay.BackgroundColor = (System.Drawing.Color)global::Xamarin.Forms.Color.LightGray;
                }
            }
            // Keeps requests whose inclusive start-to-end range covers the day. A null
            // LivelloApprovazione counts as 0, so only negative levels are excluded; a null
            // FlagRevocata counts as 0, and any other value hides the request.
            var ricAuthOfCurrentDay = RicAuthList.Where(x => currentDate >= x.DataInizio
                                                        && currentDate <= x.DataFine
                                                        && (x.LivelloApprovazione ?? 0) >= 0
                                                        && (x.FlagRevocata ?? 0) == 0).ToList();
            foreach (PresRicAuthDto ricAuth in ricAuthOfCurrentDay)
            {
                calendarDay.RicAuthDescription += $" , {ricAuth.PresCauDescriz}";
            }
            calendarDay.RicAuthDescription = calendarDay.RicAuthDescription.RemoveInitialSeparator();
            // Same range and approval rule as the requests above, without the revoked check.
            var actOfCurrentDay = ActList.Where(x => currentDate >= x.DataInizio
                                                && currentDate <= x.DataFine
                                                && (x.LivelloApprovazione ?? 0) >= 0).ToList();
            foreach (ActDto act in actOfCurrentDay)
            {
                calendarDay.ActDescription += $" , {act.LuogoTrasferta}";
            }
            calendarDay.ActDescription = calendarDay.ActDescription.RemoveInitialSeparator();
            // Matched by exact day. The same rule treats a null approval level as 0 and excludes
            // negative levels.
            var rendTempoStrOfCurrentDay = RendTempoStrList.Where(x => x.PresGGData == currentDate && (x.LivelloApprovazione ?? 0) >= 0).ToList();
            foreach (PresGGRendTempoDto rendTempoStr in rendTempoStrOfCurrentDay)
            {
                calendarDay.RendTempoStrDescription += $" , {rendTempoStr.PresCauDescriz}";
                if (rendTempoStr.Minuti > 0)
                {
                    // Added only when minutes are present and positive; the helper converts them
                    // to hours for display.
                    calendarDay.RendTempoStrDescription += $" - {Helpers.TimeHelpers.GetHourFromMinutes(rendTempoStr.Minuti.Value)} h";
                }
            }
            calendarDay.RendTempoStrDescription = calendarDay.RendTempoStrDescription.RemoveInitialSeparator();
            var rendTempoIndOfCurrentDay = RendTempoIndList.Where(x => x.PresGGData == currentDate && (x.LivelloApprovazione ?? 0) >= 0).ToList();
            foreach (PresGGRendTempoDto rendTempoInd in rendTempoIndOfCurrentDay)
            {
                // Each entry shows its cause description followed by the cause id in parentheses.
                calendarDay.RendTempoIndDescription += $" , {rendTempoInd.PresCauDescriz} ({rendTempoInd.IDPresCau})";
            }
            calendarDay.RendTempoIndDescription = calendarDay.RendTempoIndDescription.RemoveInitialSeparator();
            // A task covering the day is shown as planned only when no consumed entry exists for
            // the same IDTask on that day; otherwise the consumed summary below shows it instead.
            var taskDipOfCurrentDay = TaskDipList.Where(x => x.TaskDataInizio <= currentDate
                                                        && x.TaskDataFine >= currentDate
                                                        && !TaskGGDipConsList.Any(y => x.IDTask == y.IDTask && y.GGData == currentDate)).ToList();
            foreach (TaskDipDto taskDip in taskDipOfCurrentDay)
            {
                calendarDay.TaskDipDescription += $" , {taskDip.TaskTipoAttDescriz}";
                // Appends the planned hours. The lowercased Total_P label is added only when the
                // task ends after it starts, i.e. the hours span more than one day. Both dates are
                // read with .Value, so they must be set.
                calendarDay.TaskDipDescription += $" - {taskDip.OreProg} h {(DateTime.Compare(taskDip.TaskDataFine.Value, taskDip.TaskDataInizio.Value) > 0 ? LangRes.Total_P.ToLower() : string.Empty)}";
            }
            // Planned day entries go into the same TaskDipDescription as the tasks above, so the
            // separator is stripped once after both loops. The extended type description wins when
            // it is not blank.
            var taskGGDipProgOfCurrentDay = TaskGGDipProgList.Where(x => x.GGData == currentDate).ToList();
            foreach (TaskGGDipDto taskGGDipDto in taskGGDipProgOfCurrentDay)
            {
                calendarDay.TaskDipDescription += $" , {(string.IsNullOrWhiteSpace(taskGGDipDto.TipoAttExtendedDescriz) ? taskGGDipDto.TipoAttDescriz : taskGGDipDto.TipoAttExtendedDescriz)} - {taskGGDipDto.OreProg} h";
            }
            calendarDay.TaskDipDescription = calendarDay.TaskDipDescription.RemoveInitialSeparator();
            var taskGGDipConsOfCurrentDay = TaskGGDipConsList.Where(x => x.GGData == currentDate).ToList();
            foreach (TaskGGDipDto taskGGDipDto in taskGGDipConsOfCurrentDay)
            {
                calendarDay.TaskGGDipDescription += $" , {(string.IsNullOrWhiteSpace(taskGGDipDto.TipoAttExtendedDescriz) ? taskGGDipDto.TipoAttDescriz : taskGGDipDto.TipoAttExtendedDescriz)}";
                // Consumed and other hours are shown only when their minute counts are positive,
                // with a C and an S prefix.
                if (taskGGDipDto.MinCons > 0)
                {
                    calendarDay.TaskGGDipDescription += $" C{taskGGDipDto.OreCons}h";
                }
                if (taskGGDipDto.MinStr > 0)
                {
                    calendarDay.TaskGGDipDescription += $" S{taskGGDipDto.OreStr}h";
                }
            }
            calendarDay.TaskGGDipDescription = calendarDay.TaskGGDipDescription.RemoveInitialSeparator();
            return calendarDay;
        }

        /// <summary>
        /// Builds the action page and its view model, attaches both handlers, then pushes the page
        /// modally, so any choice made on it is already wired. Each tap builds new handlers bound
        /// to that selectedDate.
        /// </summary>
        public Command<DateTime> OnCalendarDaySelectionAsyncCmd
        {
            get
            {
                return new Command<DateTime>(async (DateTime selectedDate) =>
                {
                    CalendarActionPage page = new CalendarActionPage()
                    {
                        BindingContext = new CalendarActionViewModel(selectedDate)
                    };
                    CalendarActionViewModel vm = (CalendarActionViewModel)page.BindingContext;
                    vm.CalendarActionSelected += async (sender, e) =>
                    {
                        // Codes are matched in upper case; a code not listed here does nothing.
                        switch (e.ToUpper())
                        {
                            case "RAUTH":
                                var createNewRicPage = new CreateNewRic(selectedDate, true);
                                CreateNewRicViewModel createRicAuthViewModel = (CreateNewRicViewModel)createNewRicPage.BindingContext;
                                // The request editor sits above the action page, so
                                // ShowCalendarAndRefresh pops both and reloads the week of the
                                // saved date.
                                createRicAuthViewModel.RicAuthSaved += ShowCalendarAndRefresh;
                                await Navigation.PushModalAsync(new NavigationPage(createNewRicPage));
                                break;
                            case "AUTSTL":
                                await StrRendContPage(selectedDate, e.ToUpper());
                                break;
                            case "RENDCONTIND":
                                await RendContIndPage(selectedDate);
                                break;
                            case "TASK":
                                // With any task data for the day, the list page opens and stays
                                // open on save or delete, only reloading the week behind it. With
                                // none, a blank task editor opens instead.
                                var taskDip = TaskDipList.Any(x => x.TaskDataInizio <= selectedDate 
                                                                        && x.TaskDataFine >= selectedDate);
                                var taskGGDipCons = TaskGGDipConsList.Any(x => x.GGData == selectedDate);
                                var taskGGDipProg = TaskGGDipProgList.Any(x => x.GGData == selectedDate);
                                if (taskGGDipCons || taskGGDipProg || taskDip)
                                {
                                    var taskGGDipListPage = new TaskGGDipListPage(selectedDate);
                                    TaskGGDipListViewModel taskGGDipListViewModel = (TaskGGDipListViewModel)taskGGDipListPage.BindingContext;
                                    taskGGDipListViewModel.TaskGGDipSaved += RefreshCalendar;
                                    taskGGDipListViewModel.TaskGGDipDeleted += RefreshCalendar;
                                    await Navigation.PushModalAsync(new NavigationPage(taskGGDipListPage));
                                }
                                else
                                {
                                    // Passing null gives the editor no task to start from. Saving
                                    // pops it and the action page.
                                    var taskGGDipPage = new TaskGGDipPage(selectedDate, null);
                                    TaskGGDipViewModel taskGGDipViewModel = (TaskGGDipViewModel)taskGGDipPage.BindingContext;
                                    taskGGDipViewModel.TaskGGDipSaved += ShowCalendarAndRefresh;
                                    await Navigation.PushModalAsync(new NavigationPage(taskGGDipPage));
                                }
                                break;
                        }
                    };
                    // Opens the editor for the task chosen on the action page, with the same
                    // two-level pop on save.
                    vm.TaskDipSelected += async (sender, e) =>
                    {
                        var taskGGDipPage = new TaskGGDipPage(selectedDate, e);
                        TaskGGDipViewModel taskGGDipViewModel = (TaskGGDipViewModel)taskGGDipPage.BindingContext;
                        taskGGDipViewModel.TaskGGDipSaved += ShowCalendarAndRefresh;
                        await Navigation.PushModalAsync(new NavigationPage(taskGGDipPage));
                    };
                    await Navigation.PushModalAsync(new NavigationPage(page));                               
                });
            }
        }

        /// <summary>
        /// Raised by editor pages pushed above the action page, so two modal pops return to the
        /// calendar before the week containing e is rebuilt. Its signature matches the editors'
        /// save events.
        /// </summary>
        public async void ShowCalendarAndRefresh(object sender, DateTime e)
        {
            await Navigation.PopModalAsync();
            await Navigation.PopModalAsync();
            await LoadWeekDataAsync(DateHelpers.StartOfWeek(e, DayOfWeek.Monday));
        }

        /// <summary>
        /// Reloads the week containing e without closing any page, for editors that stay open after
        /// saving or deleting.
        /// </summary>
        public async void RefreshCalendar(object sender, DateTime e)
        {
            await LoadWeekDataAsync(DateHelpers.StartOfWeek(e, DayOfWeek.Monday));
        }

        /// <summary>
        /// The editor gets a StrRendCont keyed on the user and day, plus the action code that was
        /// chosen. Saving returns through the two-level pop.
        /// </summary>
        async Task StrRendContPage(DateTime ggData, string actionValue)
        {
            var strRendContPage = new StrRendContPage(new StrRendCont()
            {
                IDDipWeb = User.IdDipWeb,
                DateKey = ggData
            }, actionValue);
            StrRendContViewModel strRendContViewModel = (StrRendContViewModel)strRendContPage.BindingContext;
            strRendContViewModel.RendTempoSaved += ShowCalendarAndRefresh;
            await Navigation.PushModalAsync(new NavigationPage(strRendContPage));
        }

        /// <summary>
        /// Opens the individual time-report editor for the day; saving pops back to the calendar
        /// and reloads.
        /// </summary>
        async Task RendContIndPage(DateTime ggData)
        {
            var rendContIndPage = new RendContIndPage(ggData);
            RendContIndViewModel rendContIndViewModel = (RendContIndViewModel)rendContIndPage.BindingContext;
            rendContIndViewModel.RendContIndSaved += ShowCalendarAndRefresh;
            await Navigation.PushModalAsync(new NavigationPage(rendContIndPage));
        }

        /// <summary>
        /// Fixed label text for the current-week button.
        /// </summary>
        public string CurrentWeekBtnTxt
        {
            get { return "Questa settimana"; }
        }
    }
}
