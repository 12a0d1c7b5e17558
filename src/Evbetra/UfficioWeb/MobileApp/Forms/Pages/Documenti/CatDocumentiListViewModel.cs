/*
 * Keeps the full category and document lists as passed in, and exposes only the root categories as
 * a bindable observable collection for the categories page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Documenti
{
    public class CatDocumentiListViewModel : MvvmFramework.ViewModel
    {
        private ObservableCollection<Model.Documenti.CatDocumentiListItemModel> _catDocumentiList;

        public CatDocumentiListViewModel(List<Model.Documenti.CatDocumentiListItemModel> allCatDocumentiList, List<Model.Documenti.DocumentiListItemModel> allDocumentiList)
        {
            AllCatDocumentiList = allCatDocumentiList;
            AllDocumentiList = allDocumentiList;

            Title = Resources.LangRes.DocumentsCategories;

            if (AllCatDocumentiList != null)
            {
                // GetValueOrDefault maps a null parent id to 0, so categories with a null or zero
                // parent both count as roots; for example, parent null is kept and parent 5 is
                // left out. If AllCatDocumentiList is null, CatDocumentiList stays null.
                CatDocumentiList = new ObservableCollection<Model.Documenti.CatDocumentiListItemModel>(AllCatDocumentiList.Where(x => x.IDCatDocumentiPadre.GetValueOrDefault() == 0).ToList());
            }
        }

        public List<Model.Documenti.CatDocumentiListItemModel> AllCatDocumentiList { get; set; }

        public List<Model.Documenti.DocumentiListItemModel> AllDocumentiList { get; set; }


        public ObservableCollection<Model.Documenti.CatDocumentiListItemModel> CatDocumentiList
        {
            get { return _catDocumentiList; }
            set { SetProperty(ref _catDocumentiList, value); }
        }
    }
}
