/*
 * Shows the notice list page. It gets its view model from the resolver, binds the list to the view
 * model's collection, and reloads that collection each time the page appears, on pull-to-refresh
 * and from the toolbar button. Tapping a row opens that notice's detail page, and the back button
 * opens the side menu instead of leaving. Reloads from all three triggers go through refreshItems,
 * which awaits the view model and then hides the loading indicator.
 */
using System;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Serilog;
using UfficioWebMobileApp.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvvisiListaPage : ContentPage
    {
        private AvvisiListaViewModel _viewModel;
        public const string PAGE_STRING_ID = "Avvisi";

        public AvvisiListaPage()
        {
            _viewModel = Resolver.Resolve<AvvisiListaViewModel>();

            InitializeComponent();
            Title = PAGE_STRING_ID;

            ListViewPrincipale.IsPullToRefreshEnabled = true;
            // The pull path asks for no activity indicator because the list shows its own refresh
            // animation.
            ListViewPrincipale.Refreshing += async (s, a) => await ListView_RefreshingOnPull();

            BindingContext = _viewModel;

            // define an item template to use
            DataTemplate itemTemplate = new DataTemplate(typeof(AvvisiListaViewCell));
            // set the item template to the list view
            ListViewPrincipale.ItemTemplate = itemTemplate;
            ListViewPrincipale.HasUnevenRows = true;
            ListViewPrincipale.SeparatorVisibility = SeparatorVisibility.Default;
            ListViewPrincipale.SeparatorColor = Color.Gray;
            // The view model assigns a new collection to AvvisiList on each refresh, so the list
            // updates through this property binding rather than through changes to the
            // collection's items.
            ListViewPrincipale.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(AvvisiListaViewModel.AvvisiList), mode: BindingMode.TwoWay));
            ListViewPrincipale.ItemSelected += async (sender, e) =>
            {
                // Clearing SelectedItem below fires ItemSelected again with a null item. This
                // check ends that second call, so the detail page is pushed only once and the same
                // row can be tapped again later.
                if (ListViewPrincipale.SelectedItem == null)
                    return;

                var selItem = (AvvisoForView)e.SelectedItem;
                ListViewPrincipale.SelectedItem = null;

                var page = new AvvisiDettaglioPageNew(selItem);
                await Navigation.PushAsync(page);
            };

            ToolbarItemRefresh.Clicked += async (sender, e) =>
            {
                await refreshItems(syncItems: true, showActivityIndicator: true);
            };

        }

        
        /// <summary>
        /// This also runs when coming back from a detail page, so the list is fetched again each
        /// time.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            await refreshItems(true, showActivityIndicator: true);
        }

        protected override bool OnBackButtonPressed()
        {
            // This assumes the page sits two parents below a MasterDetailContainerPage; otherwise
            // the cast throws. Returning true stops the back press from popping the page.
            MasterDetailContainerPage menuPage = (MasterDetailContainerPage)(this.Parent.Parent);
            menuPage.IsPresented = true;
            return true;
        }
        
        #region ListView event handlers.

        /// <summary>
        /// Invoked when a user pulls to refresh the item list.
        /// </summary>
        private async Task ListView_RefreshingOnPull()
        {
            // Stop the refresher (the UI control that shows the 
            // 'refreshing' animation) when the method finishes, 
            // otherwise the refresher will show forever.
            var listview = ListViewPrincipale;
            System.Exception error = null;

            try
            {
                await refreshItems(true, showActivityIndicator: false);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                // EndRefresh sits in finally so the animation stops even on failure, and any alert
                // appears only after it has stopped.
                listview.EndRefresh();
            }

            if (error != null)
            {
                await DisplayAlert("Refresh Error", "Couldn't refresh data (" + error.Message + ")", "OK");  
            }
        }

        #endregion

        private async Task refreshItems(bool syncItems, bool showActivityIndicator = false)
        {
            if(showActivityIndicator)
            {
                ActivityIndicatorCaricamentoIniziale.IsVisible = true;
                ActivityIndicatorCaricamentoIniziale.IsRunning = true;
            }
            

            try
            {
                await _viewModel.RefreshRemoteOrLocalData();
            }
            catch (Exception ex)
            {
                // The alert task is discarded, so the indicator is hidden without waiting for the
                // user to dismiss the alert. Errors are shown here and are not passed on to the
                // caller.
                _ = DisplayAlert("ERR", ex.Message, "OK");
            }
            finally 
            {
                ActivityIndicatorCaricamentoIniziale.IsVisible = false;
                ActivityIndicatorCaricamentoIniziale.IsRunning = false;
            }


        }
    }
}
