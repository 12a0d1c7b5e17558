/*
 * Builds the action menu for one calendar day. The constructor fixes the date, with today used
 * when none is given, and sets the page title. It then resolves the employee and task services,
 * creates empty lists and starts the load command. The command asks which services are active for
 * the current user and adds one action entry per active code. When the task service is active, it
 * also fills TaskDipList with that day's unused task definitions and then its open rows, and shows
 * the list only if something was added. Failures go to LogExceptionAndShowToastAsync, and the
 * loading flag is cleared either way.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto.TaskTipoAtt;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using UfficioWebMobileApp.ClientServerShared;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Calendar
{
    public class CalendarActionViewModel : ViewModel
    {
        DipService _dipService;
        TaskService _taskService;
        ObservableCollection<ListItemStringModel> _actionList;
        DateTime _currentDate;
        bool _isTaskDipVisible;
        ObservableCollection<TaskDipModel> _taskDipList;

        public CalendarActionViewModel(DateTime? currentDate = null) : base()
        {
            if (!currentDate.HasValue)
            {
                _currentDate = DateTime.Today;
            }
            else
            {
                _currentDate = currentDate.Value;
            }
            // The weekday name from "dddd" and the short date both follow the current culture, so
            // the title changes with the device language.
            Title = _currentDate.ToString("dddd") + " " + _currentDate.ToShortDateString();

            _dipService = Resolver.Resolve<DipService>();
            _taskService = Resolver.Resolve<TaskService>();
            // Both collections must exist before the command runs, because it adds to them instead
            // of assigning new ones.
            ActionList = new ObservableCollection<ListItemStringModel>();
            TaskDipList = new ObservableCollection<TaskDipModel>();

            // Execute runs an async lambda and returns at its first await, so the constructor
            // finishes before the lists are filled.
            LoadActionListAsyncCmd.Execute(null);
        }

        public EventHandler<string> CalendarActionSelected{ get;set;}

        public EventHandler<Guid> TaskDipSelected { get; set; } 

        public string Instructions
        {
            get
            {
                return "Seleziona un'azione tra quelle disponibili:";
            }
        }
        public ObservableCollection<ListItemStringModel> ActionList
        {
            get { return _actionList; }
            set { SetProperty(ref _actionList, value); }
        }

        /// <summary>
        /// Each read of this property builds a new Command. A run only appends to ActionList and
        /// TaskDipList and never clears them, so each run adds to what earlier runs left.
        /// </summary>
        public Command LoadActionListAsyncCmd
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        IsLoadingData = true;

                        // The codes are checked one awaited call at a time, so active entries
                        // appear in the order RAUTH, AUTSTL, RENDCONTIND, TASK.
                        if (await _dipService.IsActiveServiceForDip(User.IdDipWeb, "RAUTH"))
                        {
                            ActionList.Add(new ListItemStringModel("RAUTH", "Nuova Richiesta di Autorizzazione")
                            {
                                Notes = "Inserisci una nuova Richiesta di autorizzazione",
                                IconText = Glyphicons.FontGlyphicons.GIpin_flag
                            });
                        }

                        if (await _dipService.IsActiveServiceForDip(User.IdDipWeb, "AUTSTL"))
                        {
                            ActionList.Add(new ListItemStringModel("AUTSTL", "Nuova Rendicontazione di Straordinario")
                            {
                                Notes = "Rendiconta il tempo eccedente",
                                IconText = Glyphicons.FontGlyphicons.GIhistory
                            });
                        }

                        if (await _dipService.IsActiveServiceForDip(User.IdDipWeb, "RENDCONTIND"))
                        {
                            ActionList.Add(new ListItemStringModel("RENDCONTIND", "Rendicontazione Indennità")
                            {
                                Notes = "Rendiconta un'Indennità",
                                IconText = Glyphicons.FontGlyphicons.GIcheck
                            });
                        }

                        if (await _dipService.IsActiveServiceForDip(User.IdDipWeb, "TASK"))
                        {
                            // Passing _currentDate as both bounds limits the query to the single
                            // day shown.
                            var ggDipTaskList = await _taskService.GetTaskGGDipByDip(User.IdDipWeb, _currentDate, _currentDate);
                            if (ggDipTaskList != null)
                            {
                                // For example, a row with MinProg 30, MinCons 0 and MinStr 0 goes
                                // only here. With MinStr 10 the same row also meets the next
                                // filter and lands in both lists.
                                var taskGGDipProgList = ggDipTaskList.Where(x => x.MinProg > 0 && x.MinCons == 0).ToList(); // Righe da eventualmente completare
                                var taskGGDipConsList = ggDipTaskList.Where(x => x.MinCons > 0 || x.MinStr > 0).ToList(); // Righe già completate
                                var taskDipList = await _taskService.GetTaskDipByDip(User.IdDipWeb, _currentDate, _currentDate);
                                if (taskDipList != null)
                                {
                                    // Definitions whose IDTask matches any row in
                                    // taskGGDipConsList are dropped. For example, definitions for
                                    // tasks 1, 2 and 3 with a completed row for task 2 leave tasks
                                    // 1 and 3.
                                    var taskDipNotUsedList = taskDipList.Where(x => !taskGGDipConsList.Any(y => x.IDTask == y.IDTask)).ToList();
                                    foreach (var td in taskDipNotUsedList)
                                    {
                                        // Values are fetched with one awaited call per task, in
                                        // sequence, and a definition with a null result is
                                        // skipped.
                                        var tvList = await _taskService.GetTaskValuesByTaskAsync(td.IDTask);
                                        if (tvList != null)
                                        {
                                            TaskDipList.Add(new TaskDipModel(td, tvList.ToList()));
                                        }

                                    }
                                }
                                // Open rows are added after the unused definitions, so they appear
                                // at the end of TaskDipList. As above, a row without values is left out.
                                foreach (var t in taskGGDipProgList)
                                {
                                    // IDTask is nullable on these rows. A null makes .Value throw,
                                    // which ends the load through the catch below.
                                    var tvList = await _taskService.GetTaskValuesByTaskAsync(t.IDTask.Value);
                                    if (tvList != null)
                                    {
                                        TaskDipList.Add(new TaskDipModel(t, tvList.ToList()));
                                    }
                                }
                            }
                            // This is set only in the TASK branch, so when that service is
                            // inactive the flag keeps its default of false.
                            IsTaskDipVisible = TaskDipList.Any();

                            // The TASK entry is added after the task lists are built, which keeps
                            // it last in ActionList.
                            ActionList.Add(new ListItemStringModel("TASK", "Rendicontazione Attività")
                            {
                                Notes = "Inserisci o modifica una Rendicontazione",
                                IconText = Glyphicons.FontGlyphicons.GIclock
                            });
                        }

                    }
                    catch (Exception ex)
                    {
                        // Entries added before the failure stay in both lists.
                        await LogExceptionAndShowToastAsync(ex, "Errore durante il caricamento dei Servizi attivi");
                    }
                    finally
                    {
                        // Runs on success and on failure, so the loading indicator never stays on.
                        IsLoadingData = false;
                    }
                });
            }
        }

        public override string ToolbarBtnTxt
        {
            // The toolbar button shows the localized Back text.
            get => LangRes.Back;
        }

        public bool IsTaskDipVisible
        {
            get { return _isTaskDipVisible; }
            set { SetProperty(ref _isTaskDipVisible, value); }
        }

        /// <summary>
        /// The setter raises a change notification, but the load command changes this collection in
        /// place instead of replacing it.
        /// </summary>
        public ObservableCollection<TaskDipModel> TaskDipList
        {
            get { return _taskDipList; }
            set { SetProperty(ref _taskDipList, value); }
        }
    }
}
