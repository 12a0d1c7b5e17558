/*
 * Shows a person's acts grouped by month, newest first, with a navigation item at the end of the
 * oldest month that loads older months. The constructor starts a load of the past year and next
 * month, and each later load fetches six more months before the oldest group. RefreshAsync builds
 * the new groups from one service fetch, appends them to a copy of the list and assigns a new
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Act;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Act
{
    public class ActListViewModel : ViewModel
    {
        private ActService _actService;
        private ObservableCollection<ActGroupListItemModel> _actGroupList;

        public ActListViewModel() : base()
        {
            _actService = Resolver.Resolve<ActService>();
            Title = LangRes.BusinessTrips;
            ActGroupList = new ObservableCollection<ActGroupListItemModel>();
            // Starts the first load; the command's body keeps running asynchronously after its
            // first await.
            InitialLoadCmd.Execute(null);
        }

        public Command InitialLoadCmd
        {
            get
            {
                return new Command(async () =>
                {
                    ActGroupList.Clear();
                    // Covers fourteen months, because dateTo is one month ahead so that upcoming
                    // acts can appear.
                    await RefreshAsync(DateTime.Today.AddMonths(-12), DateTime.Today.AddMonths(1));
                });
            }
        }

        public ObservableCollection<ActGroupListItemModel> ActGroupList
        {
            get { return _actGroupList; }
            set { SetProperty(ref _actGroupList, value); }
        }

        private async Task RefreshAsync(DateTime dateFrom, DateTime dateTo)
        {
            await RunAndHandleExceptionAsync(async () =>
            {
                // Whole months are fetched, as they are shown: the next load starts before the
                // oldest month, so its first days would otherwise never be asked for. Fetched before
                // the load-more item is removed, so a failed fetch (or no answer, which ToList turns
                // into a failure) leaves it for a retry.
                var actsDto = (await _actService.GetActByDipAsync(User.IdDipWeb, new DateTime(dateFrom.Year, dateFrom.Month, 1), new DateTime(dateTo.Year, dateTo.Month, 1).AddMonths(1).AddDays(-1))).ToList();
                // Groups are appended to a copy, and the bound collection is replaced once at the
                // end.
                var newActList = ActGroupList.ToList();
                if (newActList.Any())
                {
                    var lastGroup = newActList.Last();
                    var lastItem = lastGroup.LastOrDefault();
                    // Only the trailing navigation item of the previous oldest month is dropped;
                    // the new oldest month gets its own below.
                    if (lastItem?.IsNavigationItem == true)
                    {
                        lastGroup.Remove(lastItem);
                    }                    
                }
                // Months between the two dates; for example month 8 to month 2 of the next year
                // gives (2-8)+12*1 = 6, so the loop makes seven passes.
                var monthDiff = (dateTo.Month - dateFrom.Month) + 12 * (dateTo.Year - dateFrom.Year);

                for (int i = 0; i <= monthDiff; i++)
                {
                    // Walks back from dateTo, so the new groups stay newest first after the
                    // existing ones.
                    var currentDate = dateTo.AddMonths(-i);

                    var actsDtoGrouped = actsDto.Where(x => x.DataInizio.Value.Year == currentDate.Year && x.DataInizio.Value.Month == currentDate.Month).ToList();
                    // Past and current months are shown even when empty, but future months only
                    // when they have acts.
                    if (currentDate <= DateTime.Today || actsDtoGrouped.Any())
                    {
                        var actListItemModel = actsDtoGrouped.Select(x => new ActListItemModel(x)).ToList();
                        // The navigation item goes only on the oldest month, and only if that
                        // month is shown.
                        if (i == monthDiff)
                        {
                            actListItemModel.Add(new ActListItemModel(true));
                        }
                        newActList.Add(new ActGroupListItemModel(currentDate.Year, currentDate.Month, actListItemModel));
                    }                    
                }
                ActGroupList = new ObservableCollection<ActGroupListItemModel>(newActList);
            }, String.Empty);
        }

        public Command LoadCmdAsync
        { 
            get
            {
                return new Command(async () =>
                {
                    // Ignored while IsLoadingData is set, so repeated taps do not start
                    // overlapping loads.
                    if (!IsLoadingData)
                    {
                        // The day before the oldest group's DateFrom, so the six-month window ends
                        // just before the months already shown.
                        var lastDate = ActGroupList.Last().DateFrom.AddDays(-1);
                        await RefreshAsync(lastDate.AddMonths(-6), lastDate);
                    }
                });
            }
        }

    }
}
