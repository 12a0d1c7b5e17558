/*
 * Loads the current user's schedule entries for a window around a selected date and reloads them
 * whenever that date changes. Selecting an entry opens its detail page modally.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class StrListViewModel : ListViewModel<StrWeekDayModel>
    {
        private DateTime selectedDate;
        private PresCartWebService presCartWebService;

        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }
            set
            {
                SetProperty(ref selectedDate, value);
                // Every assignment reloads the list, including the first one made by the
                // constructor.
                Refresh();
            }
        }

        public StrListViewModel(PresCartWebService presCartWebService) : base()
        {
            this.presCartWebService = presCartWebService;
            this.SelectedItemChanged += async (sender, e) =>
            {
                await Navigation.PushModalAsync(new NavigationPage(new StrDetailPage(e)));
            };

            // Assigning through the property runs the first load, so the web service must already
            // be stored above.
            SelectedDate = DateTime.Now;
        }

        protected override async Task<ObservableCollection<StrWeekDayModel>> LoadData()
        {
            try
            {
                var userInfo = SessionService.GetCurrentUserInfo();
                // The window runs from 14 days before to 14 days after SelectedDate, 28 days in
                // all, and keeps its time of day.
                var StrData = await presCartWebService.GetStrWeekDay(userInfo.IdDipWeb, SelectedDate.AddDays(-14), SelectedDate.AddDays(14));

                return new ObservableCollection<StrWeekDayModel>(StrData);
            }
            catch (SyncException syncEx)
            {
                // On any failure the message is shown and null is returned instead of a
                // collection.
                AlertMessage(syncEx.Message);
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                AlertMessage(ex.Message);
                return null;
            }
        }
    }
}
