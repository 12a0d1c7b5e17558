/*
 * Code-behind for a page that lists acts: it resolves an ActService, binds a new ActListViewModel,
 * and turns taps into view-model commands or navigation. Choosing a non-navigation item pushes an
 * ActDetailPage, and a deletion reported by that page reloads the list. The New button opens a
 * modal web view whose ActListRequested event closes it and reloads. The back button opens the
 * side menu instead of leaving.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Act;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Act
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActListPage : ContentPage {

        private ActService _actService;

        public ActListPage() {
            InitializeComponent();

            _actService = Resolver.Resolve<ActService>();
            BindingContext = new ActListViewModel();
        }

        protected async void ActCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e) {

            CollectionView collectionView = (CollectionView)sender;

            // Setting SelectedItem back to null at the end raises this handler again, so that null
            // case returns early.
            if (collectionView.SelectedItem == null) {
                return;
            }
            ActListItemModel item = (ActListItemModel)e.CurrentSelection.First();
            
            if  (!item.IsNavigationItem) {
                
                var page = new ActDetailPage(item.IDAct);
                var pageViewModel = (ActDetailViewModel)page.BindingContext;
                // Subscribed before the push, so a deletion reloads the list, pops the detail page
                // and shows a two-second toast.
                pageViewModel.ActDeleted += async (s, f) => {
                    ((ActListViewModel)BindingContext).InitialLoadCmd.Execute(null);
                    await Navigation.PopAsync();
                    await Application.Current.MainPage.DisplayToastAsync(LangRes.OperationDoneSuccessfully, 2000);
                };
                await Navigation.PushAsync(page);

            }
            collectionView.SelectedItem = null;
        }

        protected override bool OnBackButtonPressed() {
            ((MasterDetailContainerPage)Parent.Parent).IsPresented = true;
            // Returning true consumes the back press, so this page is not popped; Parent.Parent
            // must be a MasterDetailContainerPage or the cast throws.
            return true;
        }

        protected void LoadButton_Clicked(object sender, EventArgs e) {
            ((ActListViewModel)BindingContext).LoadCmdAsync.Execute(null);
        }

        protected async void NewBtn_Clicked(object sender, EventArgs e) {

            #region ExternalWebLink

            var vm = (ActListViewModel)BindingContext;
            var webv = new ExampleWebView(await _actService.GetActPageRelativeUrlAsync(), true);
            webv.ActListRequested += async (s, args) => {
                await Navigation.PopModalAsync();
                vm.InitialLoadCmd.Execute(null);
            };
            await Navigation.PushModalAsync(new NavigationPage(webv));

            #endregion

        }

    }
}
