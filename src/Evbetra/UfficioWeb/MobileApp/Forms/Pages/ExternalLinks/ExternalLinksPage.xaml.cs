/*
 * Shows external links bound to an ExternalLinksViewModel: tapping a row opens its Url through the
 * view model's command, tapping its icon opens it directly with Browser, and Back reveals the
 * master menu.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.ExternalLinks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExternalLinksPage : ContentPage
    {
        public ExternalLinksPage()
        {
            InitializeComponent();

            BindingContext = new ExternalLinksViewModel();
        }

        protected void ExternalLinksListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView listView = (ListView)sender;

            if (listView.SelectedItem == null) return;

            var url = ((ExternalLinkModel)listView.SelectedItem).Url;

            // Clearing lets the same row be tapped again; it also raises ItemSelected with null,
            // which the guard above ignores.
            listView.SelectedItem = null;

            ((ExternalLinksViewModel)BindingContext).OpenExternalUrlAsyncCmd.Execute(url);
        }

        protected void IconImageButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // The button inherits its row's ExternalLinkModel as BindingContext.
            Browser.OpenAsync(((ExternalLinkModel)((ImageButton)sender).BindingContext).Url);
        }

        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage)Parent.Parent).IsPresented = true;
            // Returning true cancels the default back navigation.
            return true;
        }
    }
}
