/*
 * Shows the current user's day-by-day service schedule as a list that grows one date window at a
 * time. The constructor runs an initial load covering today through three months ahead. After
 * that, LoadCmdAsync fetches the next window, which starts the day after LastDateTo. Each
 * successful load appends the fetched days and ends the list with a navigation item, and the next
 * successful load removes that item before appending.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto.GTR;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.GTR;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.GTR
{
    public class GTRPianoServizioGGListViewModel : ViewModel
    {
        private GTRService _gtrService;
        private ObservableCollection<GTRPianoServizioGGModel> _gtrPianoServizioGGList;
        public GTRPianoServizioGGListViewModel()
        {

            _gtrService = Resolver.Resolve<GTRService>();

            GTRPianoServizioGGList = new ObservableCollection<GTRPianoServizioGGModel>();


            InitialLoadCmd.Execute(null);
        }

        /// <summary>
        /// End date of the last window that loaded without error; the next window's bounds are
        /// computed from it.
        /// </summary>
        private DateTime LastDateTo
        { get; set; }

        public ObservableCollection<GTRPianoServizioGGModel> GTRPianoServizioGGList
        {
            get => _gtrPianoServizioGGList;
            set => SetProperty(ref _gtrPianoServizioGGList, value);
        }

        private async Task RefreshAsync(DateTime dateFrom, DateTime dateTo)
        {
            await RunAndHandleExceptionAsync(async () =>
            {
                // Fetched before the navigation item is dropped: if this call throws, or answers
                // nothing (ToList throws then), the item stays for a retry and LastDateTo keeps
                // its old value.
                var list = (await _gtrService.GetGTRPianoServizioGGByDipAsync(User.IdDipWeb, dateFrom, dateTo)).ToList();
                // On an empty list there is nothing to remove, so the first load skips straight to
                // appending.
                if (GTRPianoServizioGGList.ToList().Any())
                {
                    var toDel = GTRPianoServizioGGList.LastOrDefault();
                    // Only a trailing navigation item is removed; any other last item stays, and
                    // new days are appended after it.
                    if (toDel?.IsNavigationItem == true)
                    {
                        GTRPianoServizioGGList.Remove(toDel);
                    }
                }
                // Days are appended to the existing collection, not swapped in, so earlier windows
                // stay visible.
                foreach (var item in list)
                {
                    GTRPianoServizioGGList.Add(new GTRPianoServizioGGModel(
                        item.IDPianoServizioGG,
                         item.GGData,
                         item.EOrario,
                         item.UOrario,
                         item.PianoDescriz,
                         item.ServizioDescriz,
                         item.ServizioCodice,
                         item.ServizioFlagNoLav,
                         item.PostDescriz,
                         item.Note,
                         item.LuogoLavDenominazione
                        ));

                }
                // Marker placed at the end after each successful load, so the next load finds it
                // as the last item and drops it.
                GTRPianoServizioGGList.Add(new GTRPianoServizioGGModel(isNavigationItem: true));
                LastDateTo = dateTo;
            }, String.Empty);
        }

        public Command LoadCmdAsync
        {
            get
            {
                return new Command(async () =>
                {
                    // Does nothing while IsLoadingData is true. For example, after an initial load
                    // ending at today plus three months, this asks for the following day through
                    // today plus nine months.
                    if (!IsLoadingData)
                        await RefreshAsync(LastDateTo.AddDays(1), LastDateTo.AddMonths(6));
                });
            }
        }

        /// <summary>
        /// Each access builds a new Command that loads from today through three months ahead.
        /// </summary>
        public Command InitialLoadCmd =>
           new Command(async () =>
           {
               await RefreshAsync(DateTime.Today, DateTime.Today.AddMonths(3));
           });

    }
}
