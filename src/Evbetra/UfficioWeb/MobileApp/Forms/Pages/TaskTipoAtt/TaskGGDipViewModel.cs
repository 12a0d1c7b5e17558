/*
 * Drives a page that records how much time one employee spent on an activity type on a single day,
 * either as a new entry or starting from an existing task. The constructor prepares the hour and
 * minute pickers and starts an asynchronous load that fills the activity-type list, the
 * regular-time picker and the overtime settings. Choosing a type walks down a parent/child tree of
 * types; when a type has no children, its extra-information fields are loaded from templates.
 * SaveAsyncCmd validates those fields and the time, writes one entry plus one value row per field
 * through TaskService, then raises TaskGGDipSaved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto.TaskTipoAtt;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.TaskTipoAtt
{
    public class TaskGGDipViewModel : ViewModel
    {
        /// <summary>
        /// Taken from Resolver in the constructor and used by the load, selection and save steps;
        /// none of the three is reassigned afterwards.
        /// </summary>
        private TaskService _taskService;
        private PresGGRendTempoService _rendTempoService;
        private PresCartWebService _presCartWebService;

        /// <summary>
        /// Raised at the end of a successful save with the reported day. Being a delegate property
        /// rather than an event, assigning it with = replaces any handler set before.
        /// </summary>
        public EventHandler<DateTime> TaskGGDipSaved { get; set; }

        /// <summary>
        /// currentDate is the day being reported; a non-null idTask puts the page in edit mode for
        /// that task. Order matters: Hours and Minutes must exist before SetMinStr looks items up
        /// in them. InitialLoadAsyncCmd.Execute only starts the asynchronous load, so the
        /// constructor returns before the lists are filled.
        /// </summary>
        public TaskGGDipViewModel(DateTime currentDate, Guid? idTask = null)
        {
            _taskService = Resolver.Resolve<TaskService>();
            _rendTempoService = Resolver.Resolve<PresGGRendTempoService>();
            _presCartWebService = Resolver.Resolve<PresCartWebService>();

            Title = "Rendiconta Attività";
            this._idTask = idTask;

            this._currentDate = currentDate;
            // Full weekday name followed by the short date, both formatted with the current
            // culture.
            CurrentDateDescription = $"{_currentDate.ToString("dddd")} {_currentDate.ToShortDateString()}";

            // Visible from the start so the type list shows while it is being filled;
            // OnTipoAttSelected hides it once a type without children is chosen.
            IsTipoAttListVisible = true;

            AllActiveTipoAttList = new List<AziTipoAttivitaDto>();
            TipoAttList = new ObservableCollection<AziTipoAttivitaDto>();
            SelectedTipoAtt = new AziTipoAttivitaDto();

            TipoAttTemplateList = new ObservableCollection<TipoAttTemplateModel>();

            LoadHourAndMinuteItems();
            // Through the setters this also runs CheckTipoDestStrVisibility; TipoDestStrSetting is
            // still 0 and the total is 0, so the destination choice stays hidden.
            SetMinStr(0);

            InitialLoadAsyncCmd.Execute(null);
        }

        #region Data

        /// <summary>
        /// Passed as both the start and the end of every date-range query, so each lookup covers
        /// this one day only.
        /// </summary>
        private DateTime _currentDate { get; set; }

        private string _currentDateDescription;
        public string CurrentDateDescription
        {
            get => _currentDateDescription;
            set => SetProperty(ref _currentDateDescription, value);
        }

        /// <summary>
        /// Null means a new entry. Otherwise it holds the id of the task being edited, which
        /// changes how the minutes, the template values and the editability of fields are loaded.
        /// </summary>
        private Guid? _idTask { get; set; }

        /* Caricamento iniziale */
        private Command InitialLoadAsyncCmd
        {
            get
            {
                // The getter builds a new Command on each read, and the constructor executes it
                // once. Any failure is logged and shown as a toast, including First finding no
                // matching task or type. IsLoadingData is cleared in finally.
                return new Command(async () => {
                    try
                    {
                        this.IsLoadingData = true;

                        /* Tipi Attività */
                        var allTipoAttListDb = await this._taskService.GetActiveTipoAttivitaByDip(this.User.IdDipWeb);
                        // Kept as the full tree of types, while TipoAttList only ever shows one
                        // level of it.
                        this.AllActiveTipoAttList = allTipoAttListDb.ToList();

                        if (_idTask != null)
                        {
                            /* Load data from task.
                             * Utilizzo il metodo perchè devo visualizzare i tipi di attività disabilitati, ovvero le rendicontazioni di type 2.
                             */
                            var taskDipList = await this._taskService.GetTaskDipByDip(this.User.IdDipWeb, _currentDate, _currentDate);

                            // First throws when the task or its type is missing from the lists;
                            // the catch below turns that into the loading toast.
                            var taskDip = taskDipList.First(x => x.IDTask == _idTask.Value);
                            this.SelectedTipoAtt = this.AllActiveTipoAttList.First(x => x.IDTipoAtt == taskDip.TaskIDTipoAtt);

                            // Awaited so the breadcrumb, the child list and the template fields
                            // for the task's type are ready before the minutes are set.
                            await this.OnTipoAttSelected();

                            // When the task carries planned minutes (MinProg > 0), the picker gets
                            // the minutes still free for the day instead.
                            var minProg = taskDip.MinProg;
                            if (minProg > 0)
                            {
                                minProg = await this.GetAvailableMinToRendCont();
                            }
                            else
                            {
                                // Otherwise MinProg comes from this task's day entry that has
                                // planned but no consumed minutes; with no such entry the picker
                                // stays at 0.
                                var taskGGDipList = await this._taskService.GetTaskGGDipByDip(this.User.IdDipWeb, _currentDate, _currentDate);
                                var taskGGDip = taskGGDipList.Where(x => x.IDTask == _idTask && x.MinProg > 0 && x.MinCons == 0);
                                if (taskGGDip.Any())
                                {
                                    minProg = taskGGDip.First().MinProg;
                                }
                            }

                            this.SetMinCons(minProg);
                        }
                        else
                        {
                            /* Load data from prescarico */
                            var tipoAttListRootDb = this.AllActiveTipoAttList.Where(x => x.IDTipoAttPadre.GetValueOrDefault() == 0).ToList();
                            // Only root types (no parent, or parent id 0) are listed at first;
                            // deeper levels appear as the user selects.
                            foreach (var tipoAttDb in tipoAttListRootDb)
                            {
                                this.TipoAttList.Add(tipoAttDb);
                            }

                            // Example: 480 theoretical minutes with 120 already reported for the
                            // day shows 06:00.
                            this.SetMinCons(await GetAvailableMinToRendCont());
                        }

                        /* Visibilità dei controlli del Straordinario */
                        this.IsTaskStrVisible = await _taskService.GetTaskStrEnabledSetting();
                        // These settings load after SetMinStr(0) in the constructor, so the
                        // destination choice is re-evaluated only when the overtime hour or minute
                        // next changes.
                        this.TipoDestStrSetting = await _rendTempoService.GetTipoDestStrSetting();
                    }
                    catch (Exception ex)
                    {
                        await this.LogExceptionAndShowToastAsync(ex, "Errore durante il caricamento dei Tipi Attività");
                    }
                    finally
                    {
                        this.IsLoadingData = false;
                    }
                });
            }
        }

        /// <summary>
        /// Starts from MinutiTEO of the first attendance record for the day and subtracts the
        /// consumed minutes of every entry already reported that day. Example: 480 with entries of
        /// 120 and 90 gives 270. With no attendance record the result is 0. The result can be
        /// negative, which SetMinCons clamps to 0.
        /// </summary>
        private async Task<int> GetAvailableMinToRendCont()
        {
            var availableMinCons = 0;

            var presCartList = await this._presCartWebService.GetPresCartWebGGByDip(this.User.IdDipWeb, this._currentDate, this._currentDate);
            if (presCartList.Any())
            {
                availableMinCons = presCartList.FirstOrDefault()?.MinutiTEO ?? 0;

                var taskGGDipList = await _taskService.GetTaskGGDipByDip(this.User.IdDipWeb, this._currentDate, this._currentDate);
                var taskGGDipConsList = taskGGDipList.Where(x => x.MinCons > 0);
                foreach (var taskGGDipCons in taskGGDipConsList.ToList())
                {
                    availableMinCons -= taskGGDipCons.MinCons;
                }
            }

            return availableMinCons;
        }

        /* Lista completa non visualizzata */
        private List<AziTipoAttivitaDto> AllActiveTipoAttList { get; set; }

        /* Lista visualizzata */
        private ObservableCollection<AziTipoAttivitaDto> _tipoAttList;
        /// <summary>
        /// The visible level of the type tree: root types at first, then the children of the last
        /// selected type.
        /// </summary>
        public ObservableCollection<AziTipoAttivitaDto> TipoAttList
        {
            get => _tipoAttList;
            set => SetProperty(ref _tipoAttList, value);
        }

        private AziTipoAttivitaDto _selectedTipoAtt;
        public AziTipoAttivitaDto SelectedTipoAtt
        {
            get => _selectedTipoAtt;
            set => SetProperty(ref _selectedTipoAtt, value);
        }

        private string _selectedTipoAttListDescription;
        /// <summary>
        /// Breadcrumb of the types chosen so far, joined with " - "; choosing "A" and then "B"
        /// gives "A - B".
        /// </summary>
        public string SelectedTipoAttListDescription
        {
            get => _selectedTipoAttListDescription;
            set => SetProperty(ref _selectedTipoAttListDescription, value);
        }

        private bool _isTipoAttListDescriptionVisible;
        public bool IsTipoAttListDescriptionVisible
        {
            get => _isTipoAttListDescriptionVisible;
            set => SetProperty(ref _isTipoAttListDescriptionVisible, value);
        }

        private bool _isTipoAttListVisible;
        public bool IsTipoAttListVisible
        {
            get => _isTipoAttListVisible;
            set => SetProperty(ref _isTipoAttListVisible, value);
        }

        /// <summary>
        /// Turned on by the first type selection; nothing in this class turns it off.
        /// </summary>
        private bool _isSaveBtnEnabled;
        public bool IsSaveBtnEnabled
        {
            get => _isSaveBtnEnabled;
            set => SetProperty(ref _isSaveBtnEnabled, value);
        }

        /// <summary>
        /// Runs the same selection step for the view, with a new Command built on each read.
        /// </summary>
        public Command OnTipoAttSelectedAsyncCmd
        {
            get
            {
                return new Command(async () =>
                {
                    await this.OnTipoAttSelected();
                });
            }
        }

        /// <summary>
        /// Expects SelectedTipoAtt to already hold the chosen type. It enables saving, extends the
        /// breadcrumb and replaces the visible list with the children of that type. If there are
        /// none, the type is a leaf and its template fields are loaded.
        /// </summary>
        private async Task OnTipoAttSelected()
        {
            this.IsSaveBtnEnabled = true;

            // Each call appends, so the breadcrumb follows the whole path down from the root.
            this.SelectedTipoAttListDescription = string.IsNullOrEmpty(this.SelectedTipoAttListDescription)
                ? this.SelectedTipoAtt.Descriz
                : $"{this.SelectedTipoAttListDescription} - {this.SelectedTipoAtt.Descriz}";
            this.IsTipoAttListDescriptionVisible = !string.IsNullOrEmpty(this.SelectedTipoAttListDescription);

            /* Filtro i Tipi Attività */
            this.TipoAttList.Clear();
            var tipoAttListChild = this.AllActiveTipoAttList.Where(x => x.IDTipoAttPadre.GetValueOrDefault() == this.SelectedTipoAtt.IDTipoAtt).ToList();
            foreach (var tipoAttDb in tipoAttListChild)
            {
                this.TipoAttList.Add(tipoAttDb);
            }

            // An empty child list hides the list and ends the descent through the tree.
            this.IsTipoAttListVisible = this.TipoAttList.Any();
            if (!this.IsTipoAttListVisible)
            {
                /* 
                 * Se non ci sono altri livelli di Tipi di Attività, carica i Template.
                 * Il load viene fatto adesso e non quando seleziono il Tipo di Attività perchè devo sapere se è di tipo 2 o meno per caricare i campi o meno.
                 */
                await this.LoadTipoAttTemplateList();
            }
        }

        /* Tipo Attività Template */
        private ObservableCollection<TipoAttTemplateModel> _tipoAttTemplateList;
        /// <summary>
        /// One entry per extra-information field of the leaf type. The value commands reassign it
        /// with a copy of itself so that bindings re-read the items.
        /// </summary>
        public ObservableCollection<TipoAttTemplateModel> TipoAttTemplateList
        {
            get => _tipoAttTemplateList;
            set => SetProperty(ref _tipoAttTemplateList, value);
        }

        public string TipoAttInfoSourceTitleTxt => "Seleziona un valore:";

        /// <summary>
        /// In edit mode this first reads the task's stored values. It then builds one
        /// TipoAttTemplateModel per template of the selected type and adds each to
        /// TipoAttTemplateList. Errors are logged with a toast, and IsLoadingData is cleared in
        /// finally.
        /// </summary>
        private async Task LoadTipoAttTemplateList()
        {
            try
            {
                this.IsLoadingData = true;

                var taskValues = new List<TaskValuesDto>();
                if (_idTask != null)
                {
                    var taskValuesDb = await this._taskService.GetTaskValuesByTaskAsync(_idTask.Value);
                    // A null result leaves the empty list, so each field is then built without a
                    // stored value.
                    if (taskValuesDb != null)
                    {
                        taskValues = taskValuesDb.ToList();
                    }
                }

                var tipoAttTemplateListDb = await _taskService.GetTipoAttivitaTemplateByTipoAtt(this.SelectedTipoAtt.IDAziWeb, this.SelectedTipoAtt.IDTipoAtt);
                if (tipoAttTemplateListDb != null)
                {
                    foreach (var tipoAttTemplateDb in tipoAttTemplateListDb.ToList())
                    {
                        var tipoAttInfoSourceList = new List<TipoAttInfoSourceModel>();

                        // Only Selection fields get a source list; value fields keep an empty one.
                        if (tipoAttTemplateDb.TipoAttInfoValueType == (int)TipoAttTemplateValueTypeEnum.Selection)
                        {
                            /* Devo prelevare i TipoAttInfoSource */
                            var tipoAttInfoSourceListDb = await _taskService.GetTipoAttivitaInfoSourceByTipoAttInfo(tipoAttTemplateDb.IDTipoAttInfo);
                            if (tipoAttInfoSourceListDb != null)
                            {
                                // Keeps sources that are active and match the selected type's
                                // IDAziWeb and IDTipoAtt. It also keeps shared sources with no
                                // type id (null or 0), whatever their FlagAttivo.
                                tipoAttInfoSourceList = tipoAttInfoSourceListDb
                                    .Where(x => (x.FlagAttivo && x.IDAziWeb == this.SelectedTipoAtt.IDAziWeb && x.IDTipoAtt == this.SelectedTipoAtt.IDTipoAtt) ||
                                    x.IDTipoAtt.GetValueOrDefault() == 0)
                                    .Select(x => new TipoAttInfoSourceModel(x.IDTipoAttInfoSource, x.Descriz, x.Codice))
                                    .ToList();
                            }
                        }

                        // A trailing "*" on the label marks required fields, so a field labelled X
                        // shows as X*.
                        var tipoAttTemplate = new TipoAttTemplateModel()
                        {
                            IDTipoAttInfo = tipoAttTemplateDb.IDTipoAttInfo,
                            TipoAttInfoDescriz = tipoAttTemplateDb.TipoAttInfoDescriz + (tipoAttTemplateDb.IsRequired ? "*" : string.Empty),
                            IsRequired = tipoAttTemplateDb.IsRequired,
                            IsValueType = tipoAttTemplateDb.TipoAttInfoValueType == (int)TipoAttTemplateValueTypeEnum.Value,

                            /* Posso editare il valore se:
                             * RendContMode == 1 e sono in fase di insert o se la rendicontazione è stata fatta tramite contatore presenze (la trasformo in manuale dopo la prima variazione).
                             * RendContMode == 2 e visualizzo tutti i valori nella scheda di rend. attività (solo in fase di update).
                             */
                            IsEnabled = (tipoAttTemplateDb.RendContMode == 1 && _idTask == null) || tipoAttTemplateDb.RendContMode == 2,
                            TipoAttInfoSourceList = tipoAttInfoSourceList,
                        };

                        /* Controlli in fase di update */
                        if (_idTask != null)
                        {
                            // Stored values are matched by IDTipoAttInfo; when none matches,
                            // taskValue is null and the field gets no stored value.
                            var taskValue = taskValues.FirstOrDefault(x => x.IDTipoAttInfo == tipoAttTemplate.IDTipoAttInfo);
                            if (tipoAttTemplate.IsValueType)
                            {
                                tipoAttTemplate.Value = taskValue?.Value;
                            }
                            else
                            {
                                tipoAttTemplate.TipoAttInfoSource = tipoAttInfoSourceList.FirstOrDefault(x => x.IDTipoAttInfoSource == taskValue?.IDTipoAttInfoSource);
                            }
                        }
                        else
                        {
                            if (tipoAttTemplateDb.DefaultValue != null)
                            {
                                // Defaults apply only on insert. For a value field the source list
                                // is empty, so the default leaves TipoAttInfoSource null.
                                tipoAttTemplate.TipoAttInfoSource = tipoAttInfoSourceList.FirstOrDefault(x => x.IDTipoAttInfoSource == tipoAttTemplateDb.DefaultValue);
                            }
                        }

                        this.TipoAttTemplateList.Add(tipoAttTemplate);
                    }
                }
            }
            catch (Exception ex)
            {
                await this.LogExceptionAndShowToastAsync(ex, "Errore durante il caricamento delle Informazioni aggiuntive");
            }
            finally
            {
                this.IsLoadingData = false;
            }
        }

        public string NotesPlaceholderTxt => "Inserisci eventuali note";

        private string _notes;
        public string Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }

        private ObservableCollection<ListItemModel> _hours;
        public ObservableCollection<ListItemModel> Hours
        {
            get => _hours;
            set => SetProperty(ref _hours, value);
        }

        private ObservableCollection<ListItemModel> _minutes;
        public ObservableCollection<ListItemModel> Minutes
        {
            get => _minutes;
            set => SetProperty(ref _minutes, value);
        }

        private void LoadHourAndMinuteItems()
        {
            this.Hours = new ObservableCollection<ListItemModel>();
            // This gives 16 hour items (00 to 15) and 60 minute items (00 to 59). SetMinCons and
            // SetMinStr depend on these ranges for their lookups.
            LoadListItems(this.Hours, 16);

            this.Minutes = new ObservableCollection<ListItemModel>();
            LoadListItems(this.Minutes, 60);
        }

        /// <summary>
        /// Each item's value is its index, and its text is that index padded to two digits, so 7
        /// becomes "07".
        /// </summary>
        private void LoadListItems(ObservableCollection<ListItemModel> list, int max)
        {
            for (int i = 0; i < max; i++)
            {
                list.Add(new ListItemModel(i, i.ToString("00")));
            }
        }

        public string HoursLblTxt => "ORE";
        public string MinutesLblTxt => "MINUTI";
        public string HoursTitleTxt => "Seleziona le ore:";
        public string MinutesTitleTxt => "Seleziona i minuti:";

        /* Consuntivo */
        public string OreConsLblTxt => "Consuntivo:";

        /// <summary>
        /// Hours only go from 0 to 15 and Minutes from 0 to 59, so minCons is kept between 0 and
        /// 959 (no free time left gives 0). For example, 270 selects hour 04 and minute 30.
        /// </summary>
        private void SetMinCons(int minCons)
        {
            minCons = Math.Min(Math.Max(minCons, 0), 959);
            this.SelectedConsHour = this.Hours.First(x => x.Value == (minCons / 60));
            this.SelectedConsMinute = this.Minutes.First(x => x.Value == (minCons % 60));
        }

        private ListItemModel _selectedConsHour;
        public ListItemModel SelectedConsHour
        {
            get => _selectedConsHour;
            set => SetProperty(ref _selectedConsHour, value);
        }

        private ListItemModel _selectedConsMinute;
        public ListItemModel SelectedConsMinute
        {
            get => _selectedConsMinute;
            set => SetProperty(ref _selectedConsMinute, value);
        }

        private int MinCons
        {
            get
            {
                // The total is hours times 60 plus minutes, so hour 02 with minute 15 gives 135.
                // The ?? applies to the whole sum, so with no minute selected the result is 0 even
                // when an hour is picked.
                var hours = (this.SelectedConsHour?.Value ?? 0) * 60;
                var minutes = this.SelectedConsMinute?.Value;
                return hours + minutes ?? 0;
            }
        }

        /* Straordinario */
        public string OreStrLblTxt => "Straordinario:";

        /// <summary>
        /// Unlike SetMinCons it does not clamp: a value outside 0 to 959 finds no item, and First
        /// throws. In this class it is only called with 0.
        /// </summary>
        private void SetMinStr(int minStr)
        {
            this.SelectedStrHour = this.Hours.First(x => x.Value == (minStr / 60));
            this.SelectedStrMinute = this.Minutes.First(x => x.Value == (minStr % 60));
        }

        private ListItemModel _selectedStrHour;
        public ListItemModel SelectedStrHour
        {
            get => _selectedStrHour;
            set
            {
                // Each change of the overtime hour or minute re-checks whether the destination
                // choice should be shown.
                SetProperty(ref _selectedStrHour, value);
                CheckTipoDestStrVisibility(this.MinStr);
            }
        }

        private ListItemModel _selectedStrMinute;
        public ListItemModel SelectedStrMinute
        {
            get => _selectedStrMinute;
            set
            {
                SetProperty(ref _selectedStrMinute, value);
                CheckTipoDestStrVisibility(this.MinStr);
            }
        }

        /// <summary>
        /// Shows the destination choice only when the setting is 0 and some overtime is entered;
        /// setting 0 with 00:30 shows it, while setting 2 never does. Whenever visibility flips, in
        /// either direction, the choice is reset to Retribuito.
        /// </summary>
        private void CheckTipoDestStrVisibility(int minStr)
        {
            /* Tipo Dest. Straordinario:
             * 0 - Sempre visibile (banca ore e retribuito).
             * 1 - Forzato alla creazione in "retribuito"
             * 2 - Forzato alla creazione in "banca ore"
            */
            var newVisibility = this.TipoDestStrSetting == 0 && minStr > 0;
            if (this.IsTipoDestStrVisible != newVisibility)
            {
                this.IsTipoDestStrVisible = newVisibility;
                this.IsTipoDestStrRetribChecked = true;
            }
        }

        /// <summary>
        /// Same sum as MinCons but over the overtime pickers, with the same 0 result when no minute
        /// is selected.
        /// </summary>
        private int MinStr
        {
            get
            {
                var hours = (this.SelectedStrHour?.Value ?? 0) * 60;
                var minutes = this.SelectedStrMinute?.Value;
                return hours + minutes ?? 0;
            }
        }

        private bool _isTaskStrVisible;
        /// <summary>
        /// Loaded during the initial load; it also decides which time check SaveAsyncCmd applies.
        /// </summary>
        public bool IsTaskStrVisible
        {
            get => _isTaskStrVisible;
            set => SetProperty(ref _isTaskStrVisible, value);
        }


        private bool _isTipoDestStrVisible;
        public bool IsTipoDestStrVisible
        {
            get => _isTipoDestStrVisible;
            set => SetProperty(ref _isTipoDestStrVisible, value);
        }

        public string TipoDestStrLblTxt => "Destinazione straordinario:";
        public string TipoDestRetribContentTxt => "Retribuito";
        public string TipoDestBancaOreContentTxt => "Banca ore";

        /// <summary>
        /// Read by CheckTipoDestStrVisibility and by the save, where a value of 2 forces the banca
        /// ore destination.
        /// </summary>
        private int TipoDestStrSetting { get; set; }

        private bool _isTipoDestStrRetribChecked;
        public bool IsTipoDestStrRetribChecked
        {
            get { return _isTipoDestStrRetribChecked; }
            set { SetProperty(ref _isTipoDestStrRetribChecked, value); }
        }

        private bool _isTipoDestStrBancaOreChecked;
        public bool IsTipoDestStrBancaOreChecked
        {
            get { return _isTipoDestStrBancaOreChecked; }
            set { SetProperty(ref _isTipoDestStrBancaOreChecked, value); }
        }

        public string SaveBtnTxt => "Salva";

        /// <summary>
        /// The checks run in order, and each throws with its own message, which the catch shows as
        /// an alert; nothing is written until all of them pass.
        /// </summary>
        public Command SaveAsyncCmd
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        this.IsLoadingData = true;

                        // Only required fields that are enabled are checked. A value field needs
                        // text, and a selection field needs a chosen source.
                        if (this.TipoAttTemplateList.Any(x => x.IsRequired && x.IsEnabled
                            && ((x.IsValueType && string.IsNullOrEmpty(x.Value)) || (!x.IsValueType && x.TipoAttInfoSource == null))))
                        {
                            throw new Exception("Compilare tutte le Informazioni aggiuntive obbligatorie");
                        }

                        // With overtime shown, either regular or overtime minutes are enough;
                        // otherwise regular minutes are required.
                        if (this.IsTaskStrVisible)
                        {
                            if (this.MinCons == 0 && this.MinStr == 0)
                            {
                                throw new Exception("Quantità di tempo obbligatoria");
                            }
                        }
                        else
                        {
                            if (this.MinCons == 0)
                            {
                                throw new Exception("Ore di consuntivo obbligatorie");
                            }
                        }

                        // Each save creates a new entry with a fresh id. _idTask is passed along
                        // as well and is null on insert.
                        var idTaskGGDip = Guid.NewGuid();
                        // The destination is 2 when banca ore is checked or the setting forces it,
                        // and 1 otherwise; for example, setting 1 with banca ore unchecked gives
                        // 1.
                        await this._taskService.AddTaskGGDip(idTaskGGDip, User.IdDipWeb, this._currentDate, this.SelectedTipoAtt.IDAziWeb, this.SelectedTipoAtt.IDTipoAtt,
                            this.MinCons, this.MinStr, this.Notes, this._idTask, string.Empty, this.IsTipoDestStrBancaOreChecked || this.TipoDestStrSetting == 2 ? 2 : 1);

                        // Writes one value row per field, including disabled and empty ones, each
                        // under the new entry id and with its own new id.
                        foreach (var tipoAttTemplate in this.TipoAttTemplateList)
                        {
                            await this._taskService.AddTaskGGDipValues(Guid.NewGuid(), idTaskGGDip, tipoAttTemplate.IDTipoAttInfo,
                                tipoAttTemplate.TipoAttInfoSource?.IDTipoAttInfoSource, tipoAttTemplate.Value);
                        }

                        // Reached only after every write has completed, since any failure jumps to
                        // the catch.
                        if (this.TaskGGDipSaved != null)
                        {
                            this.TaskGGDipSaved(this, this._currentDate);
                        }
                    }
                    catch (Exception ex)
                    {
                        await this.LogExceptionAndShowAlertAsync(ex, "Errore");
                    }
                    finally
                    {
                        this.IsLoadingData = false;
                    }
                });
            }
        }

        public string AdditionalInformationsLblTxt => LangRes.AdditionalInformations;
        /// <summary>
        /// Opens the selection page for one field as a modal. The cast assumes the page's
        /// BindingContext is a TaskGGDipValuesViewModel and throws otherwise.
        /// </summary>
        public Command<TipoAttTemplateModel> SelectTipoAttInfoSourceCmdAsync
        {
            get
            {
                return new Command<TipoAttTemplateModel>(async (tipoAttTemplate) =>
                {
                    var taskGGDipValuesPage = new TaskGGDipValuesPage(tipoAttTemplate);
                    var taskGGDipValuesViewModel = (TaskGGDipValuesViewModel)taskGGDipValuesPage.BindingContext;

                    // The handler receives the chosen source id and looks it up in the field's own
                    // list. It then closes the modal without awaiting it.
                    taskGGDipValuesViewModel.TipoAttInfoSourceSelected += (sender, e) =>
                    {
                        tipoAttTemplate.TipoAttInfoSource = tipoAttTemplate.TipoAttInfoSourceList.FirstOrDefault(x => x.IDTipoAttInfoSource == e);
                        // A new collection instance makes SetProperty raise a change, so the view
                        // re-reads the updated field.
                        TipoAttTemplateList = new ObservableCollection<TipoAttTemplateModel>(TipoAttTemplateList);

                        this.Navigation.PopModalAsync();
                    };

                    await this.Navigation.PushModalAsync(new NavigationPage(taskGGDipValuesPage));
                });
            }
        }

        public Command NotEditableValueCmdAsync
        {
            get
            {
                return new Command(async () =>
                {
                    // The toast text is built from LangRes: Value followed by NotEditable in lower
                    // case.
                    await Application.Current.MainPage.DisplayToastAsync($"{LangRes.Value} " + $"{LangRes.NotEditable}".ToLower());
                });
            }
        }

        public Command<TipoAttTemplateModel> InsertValueCmdAsync
        {
            get
            {
                return new Command<TipoAttTemplateModel>(async (tipoAttTemplate) =>
                {
                    // The prompt is limited to 255 characters and always starts empty rather than
                    // showing the current value.
                    var value = await Application.Current.MainPage.DisplayPromptAsync(tipoAttTemplate.TipoAttInfoDescriz, LangRes.Insert + " " + LangRes.A.ToLower() + $" {LangRes.Value}".ToLower() + ":",
                                    LangRes.Ok, LangRes.Cancel, LangRes.Value, maxLength: 255, keyboard: null, initialValue: "");
                    tipoAttTemplate.Value = value ?? tipoAttTemplate.Value;
                    // Same refresh as after a selection. A cancelled prompt answers null, which
                    // keeps the value there was.
                    TipoAttTemplateList = new ObservableCollection<TipoAttTemplateModel>(TipoAttTemplateList);
                });
            }
        }
        #endregion
    }
}
