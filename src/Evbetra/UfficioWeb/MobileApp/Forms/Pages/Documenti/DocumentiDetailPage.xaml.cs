/*
 * Shows one document's details by wrapping the selected list item in a view model for the page's
 * XAML bindings, and closes the page from a toolbar button.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Documenti;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Documenti
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentiDetailPage : ContentPage
    {
        public DocumentiDetailPage(DocumentiListItemModel documento)
        {
            InitializeComponent();

            // XAML bindings on this page resolve against this view model.
            BindingContext = new DocumentiDetailViewModel(documento);
        }

        protected void ToolbarBtn_Clicked(object sender, EventArgs e)
        {
            // Returns to the page beneath this one on the navigation stack.
            Navigation.PopAsync();
        }
    }
}
