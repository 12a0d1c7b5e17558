/*
 * Turns taps on the page's two lists into commands on a TaskGGDipListViewModel built from the
 * optional date. A tapped TaskGGDipModel with an IDTaskGGDip is deleted by that ID, and one
 * without an ID starts an add. A tapped TaskDipModel passes its IDTask to RendContTaskDipAsyncCmd.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.TaskTipoAtt
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskGGDipListPage : ContentPage
    {
        public TaskGGDipListPage(DateTime? currentDate = null)
        {
            InitializeComponent();

            // Both handlers cast BindingContext back to this view model type, so another context
            // would make them throw.
            BindingContext = new TaskGGDipListViewModel(currentDate);
        }

        protected void TaskGGDipList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView listView = (ListView)sender;

            // Resetting SelectedItem at the end raises ItemSelected again with null, and this
            // return ends that second call.
            if (listView.SelectedItem == null)
            {
                return;
            }

            TaskGGDipModel taskGGDipDip = listView.SelectedItem as TaskGGDipModel;

            Guid? idTaskGGDip = taskGGDipDip.IDTaskGGDip;

            if(idTaskGGDip != null) // Cancella il TaskGGDip corrente
            {
                ((TaskGGDipListViewModel)BindingContext).DeleteTaskGGDipAsyncCmd.Execute(idTaskGGDip.Value);
            }
            else // Aggiunge un nuovo TaskGGDip
            {
                ((TaskGGDipListViewModel)BindingContext).AddTaskGGDipAsyncCmd.Execute(null);
            }

            // Clearing the selection lets the same row fire again when tapped twice.
            listView.SelectedItem = null;
        }

        protected void TaskDipList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView listView = (ListView)sender;

            if (listView.SelectedItem == null)
            {
                return;
            }

            TaskDipModel taskDip = listView.SelectedItem as TaskDipModel;

            Guid? idTask = taskDip.IDTask;

            ((TaskGGDipListViewModel)BindingContext).RendContTaskDipAsyncCmd.Execute(idTask.Value);

            // As above, a reset makes the next tap on this task register.
            listView.SelectedItem = null;
        }
    }
}
