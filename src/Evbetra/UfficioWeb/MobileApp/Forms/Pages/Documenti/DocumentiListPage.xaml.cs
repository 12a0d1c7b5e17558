/*
 * Code-behind for the document list page: it builds the view model and turns UI events into its
 * commands or into navigation. Picking a row opens the detail page, search text and focus start
 * filtering, and the toolbar button either cancels a search or opens the category page.
 */
using System;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Documenti;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Documenti
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DocumentiListPage : ContentPage
  {

    public DocumentiListPage()
    {
      InitializeComponent();
      // Each handler casts BindingContext back to DocumentiListViewModel, so assigning another
      // type would throw InvalidCastException.
      BindingContext = new DocumentiListViewModel();
    }

    protected void DocumentiListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
      var listview = (ListView)sender;
      // Resetting SelectedItem below raises ItemSelected again with null, and this return skips
      // that second call.
      if (listview.SelectedItem == null) return;

      // Mando a video la DocumentiList scelta
      Navigation.PushAsync(new DocumentiDetailPage((DocumentiListItemModel)listview.SelectedItem));
      // Resetto la selezione
      listview.SelectedItem = null;
    }

    protected void DocumentiSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
      ((DocumentiListViewModel)BindingContext).FilterCmd.Execute(null);
    }

    protected void ToolbarBtn_Clicked(object sender, EventArgs e)
    {
      var vm = (DocumentiListViewModel)BindingContext;
      if (vm.IsSearching)
      {
        // Cancel the search
        vm.CancelSearchCmd.Execute(null);
      }
      else
      {
        // Go to the category page
        Navigation.PushAsync(new CatDocumentiListPage(vm.AllCatDocumentiList, vm.AllDocumentiList));
      }
    }

    protected void DocumentiSearchBar_Focused(object sender, FocusEventArgs e)
    {
      ((DocumentiListViewModel)BindingContext).StartSearchCmd.Execute(null);
    }


    protected override bool OnBackButtonPressed()
    {
      ((MasterDetailContainerPage)Parent.Parent).IsPresented = true;
      // Returning true consumes the back press and shows the menu of the MasterDetailContainerPage
      // two parents up instead of leaving.
      return true;
    }
  }
}
