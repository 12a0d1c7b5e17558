/*
 * Shows one day's activity reports for the current user as two observable lists and lets the user
 * add, report or delete entries. The first list holds recorded reports with consumed or extra
 * minutes, followed by a fixed "add" row. The second holds scheduled work that has not yet been
 * reported. The constructor starts the first load, and RefreshTaskDataAsync clears and rebuilds
 * both lists each time. Deleting, or saving on a modal edit page opened here, triggers that
 * rebuild again. After a delete or a save, the outside handlers are notified with the page's date.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.CommunityToolkit.UI.Views.Options;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.TaskTipoAtt
{
    #region ViewModel
    //***************************************
    //***************************************
    public class TaskGGDipListViewModel : ViewModel
	{
        #region Constructor and private fields
		//*********************************
		//*********************************
        private TaskService _taskService;
        /// <summary>
        /// A null date falls back to DateTime.Today, and that date is used as both the start and
        /// the end of every service query.
        /// </summary>
        public TaskGGDipListViewModel(DateTime? currentDate = null)
        {
            _currentDate = currentDate.HasValue ? currentDate.Value : DateTime.Today;
            CurrentDateDescription = _currentDate.ToString("dddd") + " " + _currentDate.ToShortDateString();
            _taskService = Resolver.Resolve<TaskService>();
            Title = "Gestione Rendicontazioni";
            CurrentDateDescription = _currentDate.ToString("dddd") + " " + _currentDate.ToShortDateString();
            // Both collections must exist before the load command below runs, because
            // RefreshTaskDataAsync calls Clear on them first.
            TaskGGDipList = new ObservableCollection<TaskGGDipModel>();
            TaskDipList = new ObservableCollection<TaskDipModel>();

            //Chiamata per lanciare il metodo async...
            //l'azione del comando viene eseguita sulla pagina subito dopo il suo caricamento...
            //la riga di codice viene eseguita sullo stesso thread dell'interfaccia...
            InitialLoadAsyncCmd.Execute(null);
        }
        #endregion

        #region [Events...]
		//*********************************
		//*********************************
        public EventHandler<DateTime> TaskGGDipSaved { get; set; }
        /// <summary>
        /// Both events carry the page date. The saved handler is passed on to each edit page opened
        /// here, while the deleted handler is raised here after a delete and reload.
        /// </summary>
        public EventHandler<DateTime> TaskGGDipDeleted { get; set; }
        #endregion

        #region [ToolbarBtn...]
		//*********************************
		//*********************************
        public override string ToolbarBtnTxt { get { return "Indietro"; } }
        #endregion

        #region [CurrentDate...]
		//*********************************
		//*********************************
        private DateTime _currentDate { get; set; }
        private string _currentDateDescription;
        public string CurrentDateDescription { get { return _currentDateDescription; } set { SetProperty(ref _currentDateDescription, value); } }
        #endregion

        #region [TaskGGDipList...]
		//*********************************
		//*********************************
        public string TaskGGDipListLblTxt { get { return "Rendicontazioni:"; } }

        private ObservableCollection<TaskGGDipModel> _taskGGDipList;
        public ObservableCollection<TaskGGDipModel> TaskGGDipList
        {
            get { return _taskGGDipList; }
            set { SetProperty(ref _taskGGDipList, value); }
        }

        public string TaskGGDipIconLblTxt { get { return Glyphicons.FontGlyphicons.GIclock; } }

        /// <summary>
        /// The getter builds a new Command on each read. The edit page is opened with no task id,
        /// so the report is not linked to a scheduled task.
        /// </summary>
        public Command AddTaskGGDipAsyncCmd
        {
            get
            {
                return new Command(async () =>
                {
                    TaskGGDipPage taskGGDipDataPage = new TaskGGDipPage(_currentDate, null);
                    TaskGGDipViewModel taskGGDipViewModel = (TaskGGDipViewModel)taskGGDipDataPage.BindingContext;
                    // Subscribing ShowTaskGGDipListAndRefresh makes a save on the edit page close
                    // the modal and reload both lists.
                    taskGGDipViewModel.TaskGGDipSaved += ShowTaskGGDipListAndRefresh;
                    // The delegate value held at this moment is added, so handlers attached to
                    // TaskGGDipSaved later never reach a page that is already open.
                    if (TaskGGDipSaved != null) taskGGDipViewModel.TaskGGDipSaved += TaskGGDipSaved;
                    await this.Navigation.PushModalAsync(new NavigationPage(taskGGDipDataPage));       
                });
            }
        }

        public Command<Guid> DeleteTaskGGDipAsyncCmd
        {
            get
            {
                return new Command<Guid>(async (idTaskGGDip) =>
                {
                    // Nothing happens unless the user answers "Si", which maps to true.
                    bool answer = await Application.Current.MainPage.DisplayAlert("Attenzione", "Confermi di voler eliminare l'elemento selezionato?", "Si", "No");
                    if (answer == true)
                    {
                        try{
                            IsLoadingData = true;
                            // A failed delete is logged and shown as a toast, and the finally
                            // block always clears the loading flag.
                            await _taskService.DeleteTaskGGDip(idTaskGGDip);
                        }
                        catch(Exception ex){
                            await LogExceptionAndShowToastAsync(ex,"Errore durante l'eliminazione di una Rendicontazione Attività");
                        }
                        finally{
                            IsLoadingData = false;
                        }
                        // The reload and the TaskGGDipDeleted notification run even when the
                        // delete threw, so the list always reflects the server's current state.
                        await RefreshTaskDataAsync();
                        if (TaskGGDipDeleted != null)
                        {
                            TaskGGDipDeleted.Invoke(this, _currentDate);
                        }
                    }
                });
            }
        }
        #endregion

        #region [TaskDipList...]
		//*********************************
		//*********************************
        public string TaskDipListLblTxt { get { return "Attività programmate:"; } }

        private ObservableCollection<TaskDipModel> _taskDipList;
        public ObservableCollection<TaskDipModel> TaskDipList
        {
            get { return _taskDipList; }
            set { SetProperty(ref _taskDipList, value); }
        }

        private bool _isTaskDipListVisible;
        public bool IsTaskDipListVisible
        {
            get { return _isTaskDipListVisible; }
            set { SetProperty(ref _isTaskDipListVisible, value); }
        }

        public string TaskDipIconLblTxt { get { return Glyphicons.FontGlyphicons.GIactivity; } }

        /// <summary>
        /// Works the same way as the add command, but passes the scheduled task's id so the new
        /// report is tied to it.
        /// </summary>
        public Command<Guid> RendContTaskDipAsyncCmd
        {
            get
            {
                return new Command<Guid>(async (idTask) =>
                {
                    TaskGGDipPage taskGGDipDataPage = new TaskGGDipPage(_currentDate, idTask);
                    TaskGGDipViewModel taskGGDipViewModel = (TaskGGDipViewModel)taskGGDipDataPage.BindingContext;
                    taskGGDipViewModel.TaskGGDipSaved += ShowTaskGGDipListAndRefresh;
                    if (TaskGGDipSaved != null) taskGGDipViewModel.TaskGGDipSaved += TaskGGDipSaved;
                    await this.Navigation.PushModalAsync(new NavigationPage(taskGGDipDataPage));       
                });
            }
        }
        #endregion

        #region [InitialLoadAsync...]
        //*********************************
		//*********************************
        private Command InitialLoadAsyncCmd
        {
            // Execute runs the async lambda only up to its first await, so the constructor returns
            // before any data has arrived.
            get
            {
                return new Command(async () =>
                {
                    await RefreshTaskDataAsync();
                });
            }
        }
        #endregion

        #region [RefreshTaskDataAsync...]
        //*********************************
		//*********************************
        private async Task RefreshTaskDataAsync()
        {
            // The lists are cleared outside the try block, so a failed fetch leaves them empty or
            // only partly filled rather than stale.
            TaskGGDipList.Clear();
            TaskDipList.Clear();
            try{
                IsLoadingData = true;
                IEnumerable<TaskGGDipDto> taskGGDipData = await _taskService.GetTaskGGDipByDip(User.IdDipWeb, _currentDate, _currentDate);
                if(taskGGDipData != null)
                {
                    // Only reports with consumed or extra minutes are listed here. A report with
                    // extra minutes, zero consumed minutes and positive scheduled minutes also
                    // passes the filter at the later loop, so it shows up in both lists.
                    foreach(TaskGGDipDto taskGGDip in taskGGDipData.Where(x => x.MinCons > 0 || x.MinStr > 0).ToList())
                    {
                        string taskGGDipValuesDescription = string.Empty;
                        // The values are fetched with one sequential service call per report.
                        foreach(TaskGGDipValuesDto taskGGDipValues in (await _taskService.GetTaskGGDipValuesByTaskGGDipDip(taskGGDip.IDTaskGGDip)).ToList())
                        {
                            // Each value is written as " - label: text". The source description is
                            // used when it is non-empty, otherwise the raw value. For example, two
                            // values give " - A: x - B: y".
                            taskGGDipValuesDescription += " - " + taskGGDipValues.TipoAttInfoDescriz + ": " +
                            (!string.IsNullOrEmpty(taskGGDipValues.TipoAttInfoSourceDescriz) ? taskGGDipValues.TipoAttInfoSourceDescriz.SubstringWithPoints(0, 45) : taskGGDipValues.Value.SubstringWithPoints(0, 45));
                        }
                        // Every item starts with the three-character " - ", so the built string
                        // begins with one; 3 is that separator's length.
                        taskGGDipValuesDescription = taskGGDipValuesDescription.RemoveInitialSeparator(3);
                        // Hour strings are blanked when their minute count is zero, so the row
                        // shows only the figures that apply.
                        TaskGGDipList.Add(new TaskGGDipModel()
                        {
                            IDTaskGGDip = taskGGDip.IDTaskGGDip, 
                            TipoAttDescriz = taskGGDip.TipoAttExtendedDescriz, 
                            TaskGGDipValuesDescription = taskGGDipValuesDescription, 
                            Note = taskGGDip.Note, 
                            OreCons = taskGGDip.MinCons > 0 ? taskGGDip.OreCons : string.Empty, 
                            OreStr = taskGGDip.MinStr > 0 ? taskGGDip.OreStr : string.Empty, 
                            IDTask = taskGGDip.IDTask
                        });
                    }
                }
                //Riga finale "ADD"...
                TaskGGDipList.Add(new TaskGGDipModel()
                {
                    TipoAttDescriz = "Aggiungi Rendicontazione", 
                    Note = "Nuova Rendicontazione Attività (non programmata)", 
                });
                // Only tasks with scheduled minutes are listed.
                foreach(TaskDipDto task in (await _taskService.GetTaskDipByDip(User.IdDipWeb, _currentDate, _currentDate)).Where(x => x.MinProg > 0).ToList())
                {
                    TaskDipList.Add(new TaskDipModel()
                    {
                        IDTask = task.IDTask, 
                        TaskTipoAttDescriz = task.TaskTipoAttDescriz, 
                        TaskDescriz = !string.IsNullOrWhiteSpace(task.TaskTipoAttExtendedDescriz) ? task.TaskTipoAttExtendedDescriz : task.TaskDescriz,
                        OreProg = task.OreProg, 
                        OreProgDescription = task.OreProg + " h" + (((DateTime)task.TaskDataFine - (DateTime)task.TaskDataInizio).TotalDays > 0 ? 
                                                                            " (" + ((DateTime)task.TaskDataInizio).ToString("dd/MM") + "-" + ((DateTime)task.TaskDataFine).ToString("dd/MM") + ")" : string.Empty)
                    });
                }
                // The null-coalescing fallback covers the case where the first service call
                // returned null, which was skipped earlier. This adds reports that have scheduled
                // minutes but nothing consumed yet.
                foreach(TaskGGDipDto taskGGDip in (taskGGDipData ?? Enumerable.Empty<TaskGGDipDto>()).Where(x => x.MinProg > 0 && x.MinCons == 0).ToList())
                {
                    // The Guid cast throws if IDTask is null, and the catch then leaves the lists
                    // holding only the rows added so far.
                    TaskDipList.Add(new TaskDipModel()
                    {
                        //...sempre assegnato in TaskDipDto...
                        IDTask = (Guid)taskGGDip.IDTask, 
                        TaskTipoAttDescriz = !string.IsNullOrWhiteSpace(taskGGDip.TipoAttExtendedDescriz) ? taskGGDip.TipoAttExtendedDescriz : taskGGDip.TipoAttDescriz, 
                        TaskDescriz = taskGGDip.Note, 
                        OreProg = taskGGDip.OreProg,
                        OreProgDescription = taskGGDip.OreProg + " h"
                    });
                }
                //...se la lista non è vuota, visualizza il SectionView relativo...
                IsTaskDipListVisible = TaskDipList.Any();
            }
            catch(Exception ex)
            {
                // After a failure, IsTaskDipListVisible keeps its previous value, because it is
                // assigned only at the end of the try block.
                await LogExceptionAndShowToastAsync(ex,"Errore durante il caricamento delle Rendicontazioni");
            }
            finally{
                IsLoadingData = false;
            }
        }
        #endregion

        #region [EventHandler...]
        //*********************************
		//*********************************
        public async void ShowTaskGGDipListAndRefresh(Object sender, DateTime e)
        {
            // The edit modal is popped before reloading, so the refreshed list appears once the
            // page closes. Because the handler is async void, the code raising the event does not
            // wait for the reload.
            await this.Navigation.PopModalAsync();        
            await this.RefreshTaskDataAsync();
        }
        #endregion
    }
    //***************************************
    //***************************************
    #endregion
}
