/*
 * Fetches two lists of records from CedoService and exposes them as bindable collections. Each
 * refresh method awaits the service, sorts the DTOs newest first, wraps each one in a view object
 * and swaps in a new ObservableCollection. The setters raise OnPropertyChanged so bound lists
 * redraw. The service and the REST wrapper come from Resolver in the constructor.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;
using UfficioWebMobileApp.ClientServerShared;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class CedoListViewModel : ViewModel
    {
        RestClientWrapper _restClientWrapper;
        CedoService _cedoservice;


        ObservableCollection<CedoForView> _cedoList = new ObservableCollection<CedoForView>();
        ObservableCollection<CuForView> _cuList = new ObservableCollection<CuForView>();

        bool _isBusy;

        public CedoListViewModel()
        {
            this._restClientWrapper = Resolver.Resolve<RestClientWrapper>();
            this._cedoservice = Resolver.Resolve<CedoService>();
        }

        /// <summary>
        /// Returns true on every normal completion, because any exception is rethrown before the
        /// false default could be returned.
        /// </summary>
        public async Task<bool> RefreshRemoteOrLocalDataCedo()
        {
            List<CedoDto> cedoOnServer = new List<CedoDto>();
            bool retVal = false;

            try
            {
                var cedoResponse = await _cedoservice.GetCedoList();
                if (cedoResponse != null)
                {
                    cedoOnServer = cedoResponse;
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                throw;
            }
            // A failure is thrown on to the page, which shows it, and the list keeps its rows; a
            // null fetch replaces the list with an empty one.
            cedoOnServer = cedoOnServer.OrderByDescending(c => c.Anno).ThenByDescending(c => c.Mese).ToList();

            List<CedoForView> CedoListView = new List<CedoForView>();
            // Rows are sorted by year and then by month, both descending: year 5 month 3 comes
            // before year 5 month 1, which comes before year 4 month 12.
            foreach (CedoDto item in cedoOnServer)
            {
                CedoListView.Add(new CedoForView(item));
            }
            // Assigning a new collection raises a single CedoList change instead of one event per
            // added item.
            CedoList = new ObservableCollection<CedoForView>(CedoListView);

            return retVal;
        }

        /// <summary>
        /// Follows the same steps for CU records from GetCUByDip, but sorts by Anno only, so
        /// records from the same year keep the order the service returned.
        /// </summary>
        public async Task<bool> RefreshRemoteOrLocalDataCU()
        {
            List<CedoDto> cedoOnServer = new List<CedoDto>();
            bool retVal = false;

            try
            {
                var cedoResponse = await _cedoservice.GetCUByDip();
                if (cedoResponse != null)
                {
                    cedoOnServer = cedoResponse;
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                throw;
            }
            cedoOnServer = cedoOnServer.OrderByDescending(c => c.Anno).ToList();

            List<CuForView> cuListView = new List<CuForView>();
            foreach (CedoDto item in cedoOnServer)
            {
                cuListView.Add(new CuForView(item));
            }
            CuList = new ObservableCollection<CuForView>(cuListView);

            return retVal;
        }


        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        public ObservableCollection<CedoForView> CedoList
        {
            get { return _cedoList; }
            set
            {
                _cedoList = value;
                OnPropertyChanged("CedoList");
            }
        }
        public ObservableCollection<CuForView> CuList
        {
            get { return _cuList; }
            set
            {
                _cuList = value;
                OnPropertyChanged("CuList");
            }
        }

        /// <summary>
        /// Built again on each read from the localized text, lowercased and wrapped in parentheses:
        /// "Info" gives "(info)".
        /// </summary>
        public string CuInfoMessage { get { return "(" + LangRes.CuInfoMessage.ToLower() + ")"; } }
    }

    /// <summary>
    /// Wraps one CedoDto for a CU row. Descriz is "CU", two spaces and the year, so Anno 5 gives
    /// "CU  5".
    /// </summary>
    public class CuForView
    {
        /// <summary>
        /// CuListCell binds its label by this name, so it must match the Descriz property.
        /// </summary>
        public static String FIELD_NAME_Descriz = "Descriz";

        CedoDto _item;
        public CuForView(CedoDto item)
        {
            _item = item;
        }



        public string Descriz { get { return "CU  " + Anno; } }

        public String Anno { get { return _item.Anno.ToString(); } }

        public CedoDto Item { get { return _item; } }


    }
}
