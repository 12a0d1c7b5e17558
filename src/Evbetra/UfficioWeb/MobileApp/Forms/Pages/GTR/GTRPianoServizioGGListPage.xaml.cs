/*
 * Shows a list page bound to a new view model. Back presses open the master-detail menu instead of
 * navigating away, and picking a navigation item reloads the list through the view model's
 * command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.GTR;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.GTR
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GTRPianoServizioGGListPage : ContentPage
    {
        public GTRPianoServizioGGListPage()
        {
            InitializeComponent();

            // The selection handler casts BindingContext to this view model type, so assigning
            // another type would break it.
            BindingContext = new GTRPianoServizioGGListViewModel();

        }        

        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage)Parent.Parent).IsPresented = true;
            // Returning true consumes the press. The cast assumes this page's grandparent is a
            // MasterDetailContainerPage.
            return true;
        }

        protected void GTRPianoGGListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selectedItem = ((ListView)sender).SelectedItem;

            // Clearing SelectedItem below fires this handler again with null, and this guard ends
            // that second call.
            if (selectedItem == null)
            {
                return;
            }

            // Ricarica il Piano Servizio se è stato selezionato l'elemento di navigazione
            if (((GTRPianoServizioGGModel)selectedItem).IsNavigationVisible)
            {
                ((GTRPianoServizioGGListViewModel)BindingContext).LoadCmdAsync.Execute(null); ;
            }

            // deselziona elemento
            ((ListView)sender).SelectedItem = null;
        }
    }
}
