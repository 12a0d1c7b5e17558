/*
 * Shows a list whose binding context is a list view model; tapping an item pushes a detail page,
 * and a delete there refreshes this list, returns here and shows a toast.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.CertificatiMalattia;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.CertificatiMalattia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CertificatiMalattiaListPage : ContentPage
    {
        public CertificatiMalattiaListPage()
        {
            InitializeComponent();

            BindingContext = new CertificatiMalattiaListViewModel();
        }

        protected override bool OnBackButtonPressed()
        {
            // Expects the page's grandparent to be the master-detail container, such as when it
            // sits inside a navigation page; any other parent makes this cast throw.
            var masterDetailContainer = (MasterDetailContainerPage)Parent.Parent;

            masterDetailContainer.IsPresented = true;

            // Returning true consumes the back press, so the menu opens instead of the page
            // closing.
            return true;
        }

        protected async void CertificatiMalattiaListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var detailPage = new CertificatoMalattiaDetailPage((CertificatoMalattiaListModel)e.Item);

            CertificatoMalattiaDetailViewModel vm = (CertificatoMalattiaDetailViewModel)detailPage.BindingContext;

            // Hooked up before the push, so a delete reloads the list, pops the detail page and
            // shows a toast for 3000 ms.
            vm.CertificatoMalattiaDeleted += async (object s, EventArgs c) =>
            {
                ((CertificatiMalattiaListViewModel)BindingContext).RefreshCmdAsync.Execute(null);
                await Navigation.PopAsync();
                await Application.Current.MainPage.DisplayToastAsync(LangRes.OperationDoneSuccessfully, 3000);
            };

            await Navigation.PushAsync(detailPage);
        }
    }
}
