/*
 * Forwards taps in two lists to callbacks on the page's view model: an action's text or a task's
 * ID. Each handler then clears the selection so the same row can be tapped again. BindingContext
 * must be a CalendarActionViewModel before any row is selected.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Calendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarActionPage : ContentPage
    {
        public CalendarActionPage()
        {
            InitializeComponent();
        }

        protected void ActionList_ActionSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView actions = (ListView)sender;

            // Clearing SelectedItem at the end raises this event again with a null item, and this
            // return ends that second call.
            if (actions.SelectedItem == null) return;

            // The cast assumes every item in this list is a ListItemStringModel.
            var selectedActionText = ((ListItemStringModel)actions.SelectedItem).Value;

            ((CalendarActionViewModel)BindingContext).CalendarActionSelected.Invoke(this, selectedActionText);

            // Clear the selection after push event invokation
            actions.SelectedItem = null;
        }

        protected void TaskDipList_TaskDipSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView taskDips = (ListView)sender;

            // The same guard handles the repeat event raised when the selection is cleared.
            if (taskDips.SelectedItem == null) return;

            // Only the task's ID goes to the view model, not the whole TaskDipModel.
            var selectedIDTAsk = ((TaskDipModel)taskDips.SelectedItem).IDTask;

            ((CalendarActionViewModel)BindingContext).TaskDipSelected.Invoke(this, selectedIDTAsk);

            // Clear the selection after push event invokation
            taskDips.SelectedItem = null;
        }

    }
}
