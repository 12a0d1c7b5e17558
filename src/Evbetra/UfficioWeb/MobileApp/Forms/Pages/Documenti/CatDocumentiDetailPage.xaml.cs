/*
 * Shows one document category with its child categories and its documents, all held in a view
 * model built from the lists passed in. Tapping a document opens its detail page. Tapping a child
 * category opens another instance of this page, built by filtering the full category and document
 * lists that each page passes on to the next.
 */
using System.Collections.Generic;
using System.Linq;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Documenti;
using Xamarin.Forms;


namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Documenti
{
    public partial class CatDocumentiDetailPage : ContentPage
    {
        public CatDocumentiDetailPage(CatDocumentiListItemModel catDocumenti, List<CatDocumentiListItemModel> catDocumentiChildren, List<DocumentiListItemModel> documentiList, List<CatDocumentiListItemModel> allCatDocumentiList, List<DocumentiListItemModel> allDocumentiList)
        {
            InitializeComponent();
            // The full lists are kept in the view model so deeper category pages can be built from
            // them alone.
            BindingContext = new CatDocumentiDetailViewModel(catDocumenti, catDocumentiChildren, documentiList, allCatDocumentiList, allDocumentiList);
        }



        #region Event Handlers
        protected void DocumentiListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var itemView = (ListView)sender;

            // Clearing the selection at the end raises ItemSelected again with no item, and this
            // return ignores that second call.
            if (itemView.SelectedItem == null) return;

            DocumentiListItemModel item = (DocumentiListItemModel)itemView.SelectedItem;

            Navigation.PushAsync(new DocumentiDetailPage(item));
            // The selection is reset so the same row can be tapped again after coming back.
            itemView.SelectedItem = null;
        }


        protected void CatDocumentiListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var itemView = (ListView)sender;

            if (itemView.SelectedItem == null) return;

            CatDocumentiListItemModel catDocumenti = (CatDocumentiListItemModel)itemView.SelectedItem;
            var vm = (CatDocumentiDetailViewModel)BindingContext;

            // Child categories are those whose parent id equals the tapped id and that hold at
            // least one subcategory or document. For example, a child with NumCatDocumenti 0 and
            // NumDocumenti 0 is left out.
            Navigation.PushAsync(new CatDocumentiDetailPage(catDocumenti
                , vm.AllCatDocumentiList.Where(x => x.IDCatDocumentiPadre.GetValueOrDefault() == catDocumenti.IDCatDocumenti && (x.NumCatDocumenti > 0 || x.NumDocumenti > 0)).ToList()
                , vm.AllDocumentiList.Where(x => x.IDCatDocumenti == catDocumenti.IDCatDocumenti).ToList()
                , vm.AllCatDocumentiList
                , vm.AllDocumentiList));

            itemView.SelectedItem = null;
        }

        protected void ToolbarBtn_Clicked(object sender, System.EventArgs e)
        {
            // Goes back to the previous page without awaiting the navigation.
            Navigation.PopAsync();
        }
        #endregion
    }
}
