/*
 * Loads the notices for the list page. RefreshRemoteOrLocalData fetches the DTOs through the REST
 * wrapper, orders them newest first by publication date, wraps each one for display and swaps in a
 * new collection. The AvvisiList setter raises a property change, so the page's bound list
 * redraws.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Forms;
using System;
using UfficioWebMobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Serilog;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class AvvisiListaViewModel : ViewModel
    {
        private ObservableCollection<AvvisoForView> _avvisiList = new ObservableCollection<AvvisoForView>();

        private RestClientWrapper _restClientWrapper;
        private AvvisiService _avvisiService;

        public AvvisiListaViewModel()
        {
            _restClientWrapper = Resolver.Resolve<RestClientWrapper>();
            _avvisiService = Resolver.Resolve<AvvisiService>();

        }

        /// <summary>
        /// Returns true when the remote call succeeded. Its exception is thrown on to the page, and
        /// the list keeps the rows it had.
        /// </summary>
        public async Task<bool> RefreshRemoteOrLocalData()
        {
            var listAvvisiDto = new List<AvvisoDto>();

            bool isOnline = false;
            try
            {
                // Any exception leaves the method before AvvisiList is touched, so isOnline is
                // true whenever the method returns normally.
                listAvvisiDto = await _restClientWrapper.GetAvvisiListWithRetry();
                isOnline = true;
            }
            catch (Exception)
            {
                throw;
            }


            var nuovaListaAvvisiForView = new List<AvvisoForView>();
            // LINQ ordering is stable, so notices with equal publication dates keep the order the
            // wrapper returned them in.
            foreach (var item in listAvvisiDto.OrderByDescending(x => x.DataPubblicazione))
            {
                nuovaListaAvvisiForView.Add(new AvvisoForView(item));
            }

            // Assigning a whole new collection gives the list a single property change, instead of
            // one collection event for each added row.
            AvvisiList = new ObservableCollection<AvvisoForView>(nuovaListaAvvisiForView);
                

            return isOnline;
        }


        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                // This notifies on every set, even when the value has not changed.
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public ObservableCollection<AvvisoForView> AvvisiList 
        {
            get { return _avvisiList; }
            set
            {
                _avvisiList = value;
                OnPropertyChanged(nameof(AvvisiList));
            }
        }


    }
}
