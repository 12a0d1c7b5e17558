/*
 * Shows calendar days bound to a CalendarViewModel that the page creates itself. Tapping a day
 * sends its date to the view model's selection command. The back button opens the enclosing
 * master-detail menu instead of navigating back.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Glyphicons;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Calendar
{
        [XamlCompilation(XamlCompilationOptions.Compile)]
        public partial class CalendarPage : ContentPage
        {
                public CalendarPage()
                {
                        InitializeComponent();
                        this.BindingContext = new CalendarViewModel();
                }

                protected void CalendarDaysListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
                {
                        var listview = (ListView)sender;
                        // Clearing the selection below raises this handler again with a null item,
                        // which returns here.
                        if (listview.SelectedItem == null) return;
                        var dt = ((CalendarDayItem)listview.SelectedItem).Date;
                        ((CalendarViewModel)this.BindingContext).OnCalendarDaySelectionAsyncCmd.Execute(dt);
                        // Deselecting lets the same day be tapped again.
                        listview.SelectedItem = null;
                }

                protected override bool OnBackButtonPressed()
                {
                        ((MasterDetailContainerPage)this.Parent.Parent).IsPresented = true;
                        // Returning true consumes the back press.
                        return true;
                }
        }
}
