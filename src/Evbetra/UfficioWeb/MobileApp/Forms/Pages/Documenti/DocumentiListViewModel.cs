/*
 * Loads the current user's published documents and their company's document categories, then backs
 * a page that shows either the five most recently modified documents or a searchable full list.
 * The constructor resolves both services and fires the initial load. The load fills
 * AllDocumentiList, derives per-category counts from it and picks the latest entries. IsSearching
 * switches between the two modes by resetting the toolbar text, the filter, the filtered list and
 * the grid row heights together.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto.Documenti;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.Documenti;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Documenti
{
    public class DocumentiListViewModel : ViewModel
    {
        public DocumentiListViewModel()
        {
            Title = LangRes.Documents;
            _dipService = Resolver.Resolve<DipService>();
            _documentiService = Resolver.Resolve<DocumentiService>();
            ToolbarBtnTxt = string.Empty;
            // Execute starts the async load and returns at its first await, so the constructor
            // finishes while the lists still hold their initial values.
            InitialLoadCmdAsync.Execute(null);
        }

        private DipService _dipService;
        private DocumentiService _documentiService;

        public List<DocumentiListItemModel> AllDocumentiList { get; set; } = new List<DocumentiListItemModel>();
        public List<CatDocumentiListItemModel> AllCatDocumentiList { get; set; }


        public string LatestDocumentiLblTxt => LangRes.Latest_P + " " + LangRes.Documents.ToLower() + " " + LangRes.Inserted_P.ToLower() + ":";

        private ObservableCollection<DocumentiListItemModel> _latestDocumentiList;
        public ObservableCollection<DocumentiListItemModel> LatestDocumentiList
        {
            get { return _latestDocumentiList; }
            set { SetProperty(ref _latestDocumentiList, value); }
        }


        /// <summary>
        /// Each read of this property builds a new Command. Documents are mapped before categories
        /// because NumDocumenti is counted from AllDocumentiList. The closing IsSearching = false
        /// puts the page in browse mode, which sets the row heights and toolbar text.
        /// </summary>
        private Command InitialLoadCmdAsync => new Command(async () =>
        {
            await RunAndHandleExceptionAsync(async () =>
            {
                var documentiData = await _documentiService.GetPublishedDocumentiByDipAsync(User.IdDipWeb);

                AllDocumentiList = documentiData.Select(x => new DocumentiListItemModel
                {
                    IDDocumento = x.IDDocumento,
                    IDDocumentoWeb = x.IDDocumentoWeb,
                    IDCatDocumenti = x.IDCatDocumenti,
                    CatDocumentiDescriz = x.CatDocumentiDescriz,
                    Descriz = x.Descriz,
                    Note = x.Note,
                    IDRespWeb = x.IDRespWeb,
                    RespCognomeNome = x.RespCognomeNome,
                    UltimaModifica = x.UltimaModifica

                }).ToList();


                var dipData = await _dipService.GetDipInfo(User.IdDipWeb);
                // The category query needs the company id from the user's record, so that record
                // is fetched first.
                var catDocumentiData = await _documentiService.GetCatDocumentiByAzi(dipData.IDAziWeb);

                // NumCatDocumenti counts direct children, meaning categories whose parent id
                // equals this id. For categories 1, 2 (parent 1) and 3 (parent 1), category 1 gets
                // 2. GetValueOrDefault turns a null parent into 0. NumDocumenti counts only
                // documents filed directly under this category, not under its sub-categories.
                AllCatDocumentiList = catDocumentiData.Select(x => new CatDocumentiListItemModel
                {
                    IDCatDocumenti = x.IDCatDocumenti,
                    Descriz = x.Descriz,
                    Note = x.Note,
                    IDCatDocumentiPadre = x.IDCatDocumentiPadre,
                    NumCatDocumenti = catDocumentiData.Where(y => y.IDCatDocumentiPadre.GetValueOrDefault() == x.IDCatDocumenti).Count(),
                    NumDocumenti = AllDocumentiList.Where(y => y.IDCatDocumenti == x.IDCatDocumenti).Count()

                }).ToList();


                // Newest first by UltimaModifica, keeping at most five: with 3 documents all 3
                // appear, and with 8 only the five newest do.
                LatestDocumentiList = new ObservableCollection<DocumentiListItemModel>(AllDocumentiList.OrderByDescending(x => x.UltimaModifica).Take(5));

            }, LangRes.AnErrorHasBeenOccurred);

            IsSearching = false;
        });


        private bool _isSearching;
        public bool IsSearching
        {

            get { return _isSearching; }
            set
            {
                SetProperty(ref _isSearching, value);

                // Search mode collapses the latest-documents row to 0 and gives the search row all
                // the space. Browse mode splits the two rows 80 to 20.
                if (value)
                {
                    ToolbarBtnTxt = LangRes.Cancel;
                    // Search starts with every document shown; it copies AllDocumentiList, which
                    // stays empty until the initial load has set it.
                    FilteredDocumentiList = new ObservableCollection<DocumentiListItemModel>(AllDocumentiList);
                    LatestDocumentiRowHeight = new GridLength(0, GridUnitType.Star);
                    SearchRowHeight = new GridLength(100, GridUnitType.Star);

                }
                else
                {
                    ToolbarBtnTxt = LangRes.Browse;
                    // Clearing the filter and dropping the filtered list means the next search
                    // starts from the full list with an empty box.
                    FilterText = string.Empty;
                    FilteredDocumentiList = null;
                    LatestDocumentiRowHeight = new GridLength(80, GridUnitType.Star);
                    SearchRowHeight = new GridLength(20, GridUnitType.Star);
                }
            }
        }


        private string _filterText;
        public string FilterText
        {
            get { return _filterText; }
            set { SetProperty(ref _filterText, value); }
        }


        private ObservableCollection<DocumentiListItemModel> _filteredDocumentiList;
        public ObservableCollection<DocumentiListItemModel> FilteredDocumentiList
        {
            get { return _filteredDocumentiList; }
            set { SetProperty(ref _filteredDocumentiList, value); }
        }


        private GridLength _latestDocumentiRowHeight;
        public GridLength LatestDocumentiRowHeight
        {
            get { return _latestDocumentiRowHeight; }
            set { SetProperty(ref _latestDocumentiRowHeight, value); }
        }

        private GridLength _searchRowHeight;
        public GridLength SearchRowHeight
        {
            get { return _searchRowHeight; }
            set { SetProperty(ref _searchRowHeight, value); }
        }

        /// <summary>
        /// Only flips the mode; the IsSearching setter does the actual work.
        /// </summary>
        public Command StartSearchCmd => new Command(() =>
        {
            IsSearching = true;
        });


        /// <summary>
        /// Sets browse mode, which also clears FilterText and FilteredDocumentiList through the
        /// setter.
        /// </summary>
        public Command CancelSearchCmd => new Command(() =>
        {
            IsSearching = false;
        });

        public Command FilterCmd => new Command(() =>
        {
            // An empty or whitespace-only filter restores the full list rather than matching
            // nothing.
            if (string.IsNullOrWhiteSpace(FilterText))
            {
                FilteredDocumentiList = new ObservableCollection<DocumentiListItemModel>(AllDocumentiList);
                return;
            }

            // Both sides are lowercased, so the match is a case-insensitive substring test on
            // Descriz. For example, the filter "Contr" matches "nuovo contratto".
            FilteredDocumentiList = new ObservableCollection<DocumentiListItemModel>(AllDocumentiList.Where(x => x.Descriz.ToLower().Contains(FilterText.ToLower())).ToList());
        });
    }
}
