/*
 * Shows one act's details through a view model built from the act id, opens an expense's
 * attachment when its row is tapped, and opens a modal web page for editing. When that page asks
 * for the act list, it closes and the act is reloaded. The service is resolved once in the
 * constructor and used only by the edit handler.
 */
using System;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Act;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Act
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActDetailPage : ContentPage
    {
        private ActService _actService;

        public ActDetailPage(Guid idAct)
        {
            InitializeComponent();

            _actService = Resolver.Resolve<ActService>();

            BindingContext = new ActDetailViewModel(idAct);
        }

        protected void ActSpeseListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var element = sender as ListView;
            // Clearing the selection below raises this event again with a null item, which returns
            // here.
            if (element.SelectedItem == null)
                return;

            var idDocument = ((ActSpeseModel)element.SelectedItem).DocumentId;
            // Resetting the selection lets the same row be tapped again. Rows without a document
            // id do nothing.
            element.SelectedItem = null;

            if (!idDocument.HasValue)
                return;

            ((ActDetailViewModel)BindingContext).DownloadAttachmentCmdAsync.Execute(idDocument.Value);
        }

        protected async void EditBtn_Clicked(object sender, EventArgs e)
        {
            ActDetailViewModel vm = (ActDetailViewModel)this.BindingContext;
            Guid idAct = vm.CurrentAct.IDAct;

            var url = await _actService.GetActPageRelativeUrlAsync();
            // The act id is passed to the relative page URL as a query string.
            var frm = new ExampleWebView($"{url}?idAct={idAct}", true);
            frm.ActListRequested += async (s, ee) =>
            {
                // The modal closes first, then the same act is reloaded so the details show the
                // web page's edits.
                await Navigation.PopModalAsync();
                vm.LoadDataCmdAsync.Execute(idAct);
            };

            await Navigation.PushModalAsync(new NavigationPage(frm));
        }
    }
}
