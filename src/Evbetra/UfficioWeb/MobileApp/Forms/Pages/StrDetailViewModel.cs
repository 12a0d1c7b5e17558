/*
 * View model for one day's StrRendCont entries. LoadData fetches them for the session user and the
 * date in Current. New and selected entries open StrRendContPage inside a modal navigation page,
 * and DeleteItem removes an entry and then refreshes. Current must be set before loading,
 * DateTitle or the add command is used.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using UfficioWebMobileApp.Forms;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class StrDetailViewModel : ListViewModel<StrRendCont>
    {
        private PresGGRendTempoService presGGRendTempoService;
        public StrWeekDayModel Current { get; set; }
        /// <summary>
        /// Gives a two-digit day, the full month name in the current culture and a four-digit year,
        /// separated by slashes.
        /// </summary>
        public string DateTitle { get { return Current.DateKey.ToString("dd/MMMM/yyyy"); } }

        public ICommand AddNewCommand { get; private set; }
        public StrDetailViewModel(PresGGRendTempoService presGGRendTempoService)
        {
            this.presGGRendTempoService = presGGRendTempoService;

            AddNewCommand = new Command(async () =>
            {
                // The new entry takes its employee id and date from Current.
                StrRendCont model = new StrRendCont() { IDDipWeb = this.Current.IDDipWeb, DateKey = this.Current.DateKey};
                await Navigation.PushModalAsync(new NavigationPage(new StrRendContPage(model, "")));
            });

            this.SelectedItemChanged += async (sender, e) =>
            {
                if (e != null)
                    await Navigation.PushModalAsync(new NavigationPage(new StrRendContPage(e, "")));
            };

        }
        protected override async Task<ObservableCollection<StrRendCont>> LoadData()
        {
            try
            {
                UserInfo user = SessionService.GetCurrentUserInfo();
                // The employee id comes from the session user, not from Current.
                return new ObservableCollection<StrRendCont>(await presGGRendTempoService.GetPresGGRendTempoStrAndIndByDip(user.IdDipWeb, this.Current.DateKey));
            }
            catch (Exception ex)
            {
                this.AlertMessage(ex.Message);
                // On failure the error is shown as an alert and null is returned instead of a
                // collection.
                return null;
            }
        }

        protected override async Task DeleteItem(StrRendCont item)
        {
            await presGGRendTempoService.DeletePresGGRendTempo(item);
            // Refresh runs only after the delete has finished, so the reload no longer contains
            // the removed entry.
            await this.Refresh();
        }
    }
}
