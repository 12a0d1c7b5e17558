/*
 * Shows a list of leaves of absence bound to a new view model, opens a detail page for the tapped
 * item's Id, and turns the back button into opening the master-detail menu.
 */
using Glyphicons;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LeaveOfAbsenceListPage : ContentPage
    {
        public LeaveOfAbsenceListPage()
        {
			InitializeComponent();
            BindingContext = new LeaveOfAbsenceListViewModel();
        }

        protected async void LeaveOfAbsenceListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast expects each list item to be a LeaveOfAbsenceListItem.
            await Navigation.PushAsync(new LeaveOfAbsenceDetailPage(((LeaveOfAbsenceListItem)e.Item).Id));
        }

        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage)Parent.Parent).IsPresented = true;

            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
