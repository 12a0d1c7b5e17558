/*
 * Binds a TaskGGDipValuesViewModel built from the template, runs its filter command on each
 * search-text change, and passes a selected row's IDTipoAttInfoSource to the view model's
 * TipoAttInfoSourceSelected delegate.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.TaskTipoAtt
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskGGDipValuesPage : ContentPage
    {
        public TaskGGDipValuesPage(TipoAttTemplateModel tipoAttTemplate)
        {
            InitializeComponent();
            // Both handlers cast BindingContext to this view model type, so it must stay this
            // type.
            BindingContext = new TaskGGDipValuesViewModel(tipoAttTemplate);

        }


        protected void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((TaskGGDipValuesViewModel)this.BindingContext).FilterCmd.Execute(null);
        }

        protected void TipoAttInfoSourceListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listViewSender = (ListView)sender;

            // Setting SelectedItem to null below raises ItemSelected again, and this check ends
            // that second call.
            if (listViewSender.SelectedItem == null)
                return;
            ((TaskGGDipValuesViewModel)this.BindingContext).TipoAttInfoSourceSelected.Invoke(this, ((TipoAttInfoSourceModel)listViewSender.SelectedItem).IDTipoAttInfoSource);

            // clear selection on listview / deselect row
            listViewSender.SelectedItem = null;
        }
    }
}
