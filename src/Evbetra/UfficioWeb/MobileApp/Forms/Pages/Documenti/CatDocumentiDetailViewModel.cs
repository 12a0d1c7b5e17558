/*
 * Backs a category detail page with the selected category, its subcategories and its documents.
 * The constructor fills every property once: it copies the subcategories and documents into new
 * observable collections, sets one visibility flag per collection from whether that copy has any
 * items, and keeps the complete category and document lists exactly as passed. Label texts are
 * built from localized resource strings.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Documenti;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Xamarin.Forms.Xaml;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Documenti
{
    public class CatDocumentiDetailViewModel : ViewModel
    {
        #region CatDocumenti
        /// <summary>
        /// catDocumentiChildren and documentiList are copied into new ObservableCollection
        /// instances, so a null for either throws ArgumentNullException; the other lists may be
        /// null.
        /// </summary>
        public CatDocumentiDetailViewModel(CatDocumentiListItemModel catDocumenti, List<CatDocumentiListItemModel> catDocumentiChildren, List<DocumentiListItemModel> documentiList, List<CatDocumentiListItemModel> allCatDocumentiList, List<DocumentiListItemModel> allDocumentiList)
        {

            Title = LangRes.Details + " " + LangRes.Category;
            CatDocumenti = catDocumenti;


            CatDocumentiList = new ObservableCollection<CatDocumentiListItemModel>(catDocumentiChildren);
            // Set only here, from the copy: zero subcategories gives false and hides the list.
            // Assigning CatDocumentiList later does not recompute it.
            IsCatDocumentiListVisible = CatDocumentiList.Any();

            DocumentiList = new ObservableCollection<DocumentiListItemModel>(documentiList);
            // Same rule as the subcategory flag: an empty documentiList yields false, and it is
            // not updated when DocumentiList changes.
            IsDocumentiListVisible = (DocumentiList.Any());
            // Stored as the same List references the caller passed, not copied.
            AllCatDocumentiList = allCatDocumentiList;
            AllDocumentiList = allDocumentiList;
        }
        public List<CatDocumentiListItemModel> AllCatDocumentiList { get; set; }

        public string CatDocumentiListLblTxt
        {
            // Rebuilt from LangRes on every read, so it follows the current resource culture.
            get { return LangRes.Sub + " " + LangRes.Categories + ":"; }

        }

        private ObservableCollection<CatDocumentiListItemModel> _catDocumentiList;
        public ObservableCollection<CatDocumentiListItemModel> CatDocumentiList
        {
            get => _catDocumentiList;
            set => SetProperty(ref _catDocumentiList, value);
        }

        private bool _isCatDocumentiListVisible;
        public bool IsCatDocumentiListVisible
        {
            get => _isCatDocumentiListVisible;
            set => SetProperty(ref _isCatDocumentiListVisible, value);
        }

        private CatDocumentiListItemModel _catDocumenti;
        public CatDocumentiListItemModel CatDocumenti
        {
            get => _catDocumenti;
            set => SetProperty(ref _catDocumenti, value);
        }
        #endregion


        #region Documenti

        public List<DocumentiListItemModel> AllDocumentiList { get; set; }

        public string DocumentiListLblTxt
        {
            get { return LangRes.Documents + ":"; }

        }

        private ObservableCollection<DocumentiListItemModel> _documentiList;
        public ObservableCollection<DocumentiListItemModel> DocumentiList
        {
            get => _documentiList;
            set => SetProperty(ref _documentiList, value);
        }

        private bool _isDocumentiListVisible;
        public bool IsDocumentiListVisible
        {
            get => _isDocumentiListVisible;
            set => SetProperty(ref _isDocumentiListVisible, value);
        }
        #endregion
    }
}
