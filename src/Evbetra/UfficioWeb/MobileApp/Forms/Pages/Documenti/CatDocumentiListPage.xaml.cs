/*
 * Shows a list of document categories through a view model built from the full category and
 * document lists. Tapping a category opens a detail page with that category's nonempty child
 * categories, its documents, and both full lists, so deeper pages can filter the same way. The
 * toolbar button goes back.
 */
using Glyphicons;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Documenti;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Documenti
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatDocumentiListPage : ContentPage
    {
        public CatDocumentiListPage(List<CatDocumentiListItemModel> allCatDocumentiList, List<DocumentiListItemModel> allDocumentiList)
        {
            InitializeComponent();

            BindingContext = new CatDocumentiListViewModel(allCatDocumentiList, allDocumentiList);
        }

        protected void CatDocumentiListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var catDocumentiListView = (ListView)sender;
            // Clearing the selection below raises this event again with a null item, which this
            // return ignores.
            if (catDocumentiListView.SelectedItem == null) return;

            var selCatDocumenti = (CatDocumentiListItemModel)catDocumentiListView.SelectedItem;
            var bindingContext = (CatDocumentiListViewModel)BindingContext;

            // A null parent ID becomes 0 here. Child categories with no subcategories and no
            // documents are left out.
            Navigation.PushAsync(new CatDocumentiDetailPage(selCatDocumenti,
                                                            bindingContext.AllCatDocumentiList.Where(x => x.IDCatDocumentiPadre.GetValueOrDefault() == selCatDocumenti.IDCatDocumenti && (x.NumCatDocumenti > 0 || x.NumDocumenti > 0)).ToList(),
                                                            bindingContext.AllDocumentiList.Where(x => x.IDCatDocumenti == selCatDocumenti.IDCatDocumenti).ToList(),
                                                            bindingContext.AllCatDocumentiList,
                                                            bindingContext.AllDocumentiList));

            // Without this reset, tapping the same row again would not raise ItemSelected.
            catDocumentiListView.SelectedItem = null;
        }

        protected void ToolbarBtn_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
