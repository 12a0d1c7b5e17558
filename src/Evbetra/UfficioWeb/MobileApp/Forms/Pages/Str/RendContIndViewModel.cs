/*
 * Drives a modal page that lists cause rows for a single day and lets the user mark which apply.
 * The constructor resolves two services and fires the load command, which reads a setting, the
 * available causes and the entries already stored for the user and date, then builds one
 * selectable row per cause. The checked-change command and the save command both use the loaded
 * setting to limit selection to one row. Saving deletes stored entries that are no longer
 * selected, adds new ones, and then raises RendContIndSaved with the date.
 */
namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Str
{
    using System;
    using System.Linq;
    using System.Collections.ObjectModel;
    using global::Xamarin.Forms;
    using Serilog;
    using UfficioWebMobileApp;
    using UfficioWebMobileApp.ClientServerShared;
    using global::Xamarin.CommunityToolkit.Extensions;
    using MvvmFramework;
    using Services;
    using Helpers;
    using Model;

    public class RendContIndViewModel : ViewModel
    {
        private PresCauService _presCauService;
        private PresGGRendTempoService _rendTempoService;

        private string _currentDateDescription;
        /// <summary>
        /// Raised only at the end of a save that completed without an exception, passing the date
        /// that was edited.
        /// </summary>
        public EventHandler<DateTime> RendContIndSaved { get; set; }
        private ObservableCollection<RendContIndModel> _rendContIndList;
        private DateTime _currentDate { get; set; }

        public RendContIndViewModel(DateTime currentDate)
        {
            _currentDate = currentDate;
            // The day name from "dddd" and the short date both follow the current culture, so a
            // Monday gives the day name, a space, then the short date.
            CurrentDateDescription = _currentDate.ToString("dddd") + " " + _currentDate.ToShortDateString();
            _presCauService = Resolver.Resolve<PresCauService>();
            _rendTempoService = Resolver.Resolve<PresGGRendTempoService>();
            Title = "Rendicontazione indennità";
            RendContIndList = new ObservableCollection<RendContIndModel>();
            // Execute starts the async load without awaiting it, so the constructor returns before
            // the list is filled. IsLoadingData reports when loading is in progress.
            InitialLoadAsyncCmd.Execute(null);
        }


        public string CurrentDateDescription
        {
            get { return _currentDateDescription; }
            set { SetProperty(ref _currentDateDescription, value); }
        }


        

        /// <summary>
        /// Loaded from the service; the value 1 switches on single-selection mode in both the
        /// checked-change and save commands. Any other value allows several rows to be selected.
        /// </summary>
        int _rendContIndEnabledSetting { get; set; }

        /// <summary>
        /// Each access builds a new Command, so nothing is cached between calls.
        /// </summary>
        Command InitialLoadAsyncCmd
        {
            get
            {
                return new Command(async () =>
                {
                    try
                        {
                            IsLoadingData = true;
                            _rendContIndEnabledSetting = await _rendTempoService.GetRendContIndEnabledSettings();
                            var presCauList = await _presCauService.GetIndPerCau();
                            // Only stored entries with LivelloApprovazione of 0 or more preselect
                            // a row. Entries with negative levels are ignored here.
                            var existingRendContInd = (await _rendTempoService.GetPresGGRendTempoIndByDip(User.IdDipWeb,_currentDate)).Where(x => x.LivelloApprovazione >= 0).ToList();
                            foreach (var item in presCauList.OrderBy(x => x.Descriz).ThenBy(x => x.DescrizBreve).ToList())
                            {
                                // Cause ids are compared after ToUpper, so "ab1" and "AB1" count
                                // as the same cause. Rows are added in order of Descriz, then
                                // DescrizBreve.
                                RendContIndList.Add(new RendContIndModel(item.IDPresCau, item.Descriz, existingRendContInd.Any(x => x.IDPresCau.ToUpper() == item.IDPresCau.ToUpper())));
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex,"Errore durante ottenimento della configurazione relativa alla Rendicontazione Indennità");
                            await Application.Current.MainPage.DisplayToastAsync("Errore durante ottenimento della configurazione relativa alla Rendicontazione Indennità", 3000);
                        }
                        finally
                        {
                            IsLoadingData = false;
                        }
                    
                });
            }
        }

        public ObservableCollection<RendContIndModel> RendContIndList
        {
            get { return _rendContIndList; }
            set { SetProperty(ref _rendContIndList, value); }
        }

        public Command<string> RendContIndCheckedChangedCmd
        {
            get
            {
                return new Command<string>(idPresCau =>
                {
                    // In single-selection mode, checking a row unchecks every other selected row.
                    // Unchecking a row changes nothing else.
                    if(_rendContIndEnabledSetting == 1)
                    {
                        var rendContIndChanged = RendContIndList.First(x => x.IDPresCau.ToUpper() == idPresCau.ToUpper());
                        if (rendContIndChanged.IsSelected)
                        {
                            foreach(var item in RendContIndList.Where(x => x.IDPresCau.ToUpper() != rendContIndChanged.IDPresCau.ToUpper() && x.IsSelected).ToList())
                            {
                                item.IsSelected = false;
                            }
                        }
                    }
                    
                });
            }
        }

        public string SaveBtnTxt
        {
            get
            {
                return "Salva";
            }
        }

        public Command SaveAsyncCmd
        {
            get
            {
                return new Command(async () =>
                {
                    try
                        {
                            IsLoadingData = true;
                            if (_rendContIndEnabledSetting == 1)
                            {
                                // This check is still needed because loading can preselect several
                                // rows when several stored entries exist. In that case the rows
                                // stay selected until the user changes them.
                                if (RendContIndList.Where(x => x.IsSelected).Count() > 1)
                                {
                                    throw new Exception("Non è possibile inserire più Rendicontazioni di Indennità nello stesso giorno");
                                }
                            }

                            // The unfiltered list is kept so that the additions below can also see
                            // entries with negative levels.
                            var existingIndData = await _rendTempoService.GetPresGGRendTempoIndByDip(User.IdDipWeb, _currentDate);
                            var existingAppIndData = existingIndData.Where(x => x.LivelloApprovazione >= 0).ToList();
                            // For example, if A and B are stored at level 0 and the user has B and
                            // C selected, only A is deleted.
                            foreach (var item in existingAppIndData.Where(x => !RendContIndList.Where(b => b.IsSelected).Any(y => y.IDPresCau.ToUpper() == x.IDPresCau.ToUpper())))
                            {
                                await _rendTempoService.DeletePresGGRendTempo(item);
                            }
                        
                            // Continuing the example, only C is added, while B is left as it is. A
                            // selected cause that is already stored with a negative level is not
                            // added again, because this check uses the unfiltered list.
                            foreach (var item in RendContIndList.Where(x => x.IsSelected && !existingIndData.Any(y => y.IDPresCau.ToUpper() == x.IDPresCau.ToUpper())))
                            {
                                var newIndData = new StrRendCont
                                {
                                    IDDipWeb = User.IdDipWeb,
                                    DateKey = _currentDate,
                                    IDPresCau = item.IDPresCau,
                                    Minuti = 60
                                };
                                await _rendTempoService.AddPresGGRendTempo(newIndData);
                            }

                            // If any delete or add throws, this line is never reached. The
                            // exception message, including the multiple-selection message above,
                            // is shown as a toast instead.
                            RendContIndSaved.Invoke(this, _currentDate);
                    }
                    catch(Exception ex)
                    {
                        Log.Error(ex, ex.Message);
                        await Application.Current.MainPage.DisplayToastAsync(ex.Message,3000);
                    }
                    finally
                    {
                        IsLoadingData = false;
                    }


                });
            }
        }

        public string ToolbarBtnTxt
        {
            get
            {
                return "Annulla";
            }
        }

        public Command ToolbarBtnCmd
        {
            get
            {
                return new Command(async () =>
                {
                    // Closes the modal without saving, so selections made on the page are
                    // discarded.
                    await Navigation.PopModalAsync();
                });
            }
        }

    }
}
