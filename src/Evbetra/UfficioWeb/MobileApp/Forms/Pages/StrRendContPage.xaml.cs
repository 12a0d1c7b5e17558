/*
 * Provides a page and its view model for editing one StrRendCont item. The view model loads a list
 * of causes chosen by CalendarActionSource and selects the one matching the item. The picker
 * writes the chosen cause back into the item. Save adds or updates the item through the service,
 * then either raises RendTempoSaved or closes the modal page.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using UfficioWebMobileApp.ClientServerShared;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Serilog;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public partial class StrRendContPage : BaseView
    {
        /// <summary>
        /// The view model is built directly so it receives calendarActionSource. The header text
        /// joins the full weekday name and the short date, both in the current culture's format.
        /// </summary>
        public StrRendContPage(StrRendCont item, string calendarActionSource = "")
        {            
            InitializeComponent();
            var viewModel = new StrRendContViewModel(calendarActionSource);
            BindingContext = viewModel;
            viewModel.Item = item;
            viewModel.CurrentDateDescription = item.DateKey.ToString("dddd") + " " + item.DateKey.ToShortDateString();
        }

        /// <summary>
        /// Resolves the view model from Resolver and gives it a new blank item;
        /// CurrentDateDescription is left unset here.
        /// </summary>
        public StrRendContPage()
        {
            this.InitializeComponent();
            var viewModel = Resolver.Resolve<StrRendContViewModel>();
            viewModel.Item = new StrRendCont();
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focus goes to the cause picker only when no cause is selected yet and there is
            // something to pick; BeginInvokeOnMainThread queues the focus call on the UI thread.
            if (((StrRendContViewModel)this.BindingContext).SelectedPresCau == null && pkCausale.Items.Count > 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    pkCausale.Focus();
                });                
            }
        }
    }


    public class StrRendContViewModel : EditItemViewModel<StrRendCont>
    {
        /// <summary>
        /// Receives the saved item's DateKey when the page was opened with a CalendarActionSource.
        /// </summary>
        public System.EventHandler<DateTime> RendTempoSaved { get; set; }

        private ObservableCollection<PresCauModel> _presCauList;
        public ObservableCollection<PresCauModel> PresCauList
        {
            get { return _presCauList; }
            set { SetProperty(ref _presCauList, value); }
        }

        private PresCauModel _SelectedPresCau;
        public PresCauModel SelectedPresCau
        {
            get { return _SelectedPresCau; }
            set
            {
                SetProperty(ref _SelectedPresCau, value);
                // The report is saved from Item, so the picked cause goes into it.
                if (value != null && Item != null)
                    Item.IDPresCau = value.IDPresCau;
            }
        }

        /// <summary>
        /// Both services are resolved once in the constructor and used by Save and LoadCau.
        /// </summary>
        PresGGRendTempoService presGGRendTempoService;
        PresCauService presCauService;

        public StrRendContViewModel(string calendarActionSource = "")
        {
            CalendarActionSource = calendarActionSource;

            presGGRendTempoService = Resolver.Resolve<PresGGRendTempoService>();
            presCauService = Resolver.Resolve<PresCauService>();
        }

        /// <summary>
        /// Because this is async void, the base call completes first and LoadCau then runs without
        /// the caller waiting on it.
        /// </summary>
        public async override void OnAppearing()
        {
            base.OnAppearing();

            await LoadCau();
        }

        /// <summary>
        /// Base save logic runs first. An empty Id is treated as a new item to add; any other Id is
        /// updated.
        /// </summary>
        public async override void Save()
        {
            base.Save();

            try
            {
                if (Item.Id == Guid.Empty)
                {
                    await presGGRendTempoService.AddPresGGRendTempo(Item);
                }
                else
                {
                    await presGGRendTempoService.UpdatePresGGRendTempo(Item);
                }

                //faccio il popmodal solo se NON vengo dalla calendario
                if (!string.IsNullOrEmpty(CalendarActionSource))
                {
                    RendTempoSaved.Invoke(this, Item.DateKey);
                }
                else
                {
                    await Navigation.PopModalAsync();
                }
            }
            catch (Exception ex)
            {                
                // Any service or navigation error is shown as an alert and the page stays open.
                AlertMessage(ex.Message);
            }
        }


        /// <summary>
        /// The list depends on CalendarActionSource, compared case-insensitively. Empty uses
        /// GetStrAndIndPerCau, "AUTSTL" uses GetStrPerCau and "RENDCONTIND" uses GetIndPerCau. Any
        /// other value leaves PresCauList unchanged. Causes with an empty EnsureDesc are dropped.
        /// </summary>
        public async Task LoadCau()
        {
            try
            {
                if (string.IsNullOrEmpty(CalendarActionSource))
                {
                    var list = await presCauService.GetStrAndIndPerCau();
                    PresCauList = new ObservableCollection<PresCauModel>(list.Where(r => !string.IsNullOrEmpty(r.EnsureDesc)).Select(t => PresCauModel.CreateFromDto(t)));
                }
                else
                {
                    if (CalendarActionSource.ToUpper() == "AUTSTL")
                    {
                        var list = await presCauService.GetStrPerCau();
                        PresCauList = new ObservableCollection<PresCauModel>(list.Where(r => !string.IsNullOrEmpty(r.EnsureDesc)).Select(t => PresCauModel.CreateFromDto(t)));
                    }
                    else
                    {
                        if (CalendarActionSource.ToUpper() == "RENDCONTIND")
                        {
                            var list = await presCauService.GetIndPerCau();
                            PresCauList = new ObservableCollection<PresCauModel>(list.Where(r => !string.IsNullOrEmpty(r.EnsureDesc)).Select(t => PresCauModel.CreateFromDto(t)));
                        }
                    }
                }                
                // Reselects the item's current cause. For example, if Item.IDPresCau is 5 and the
                // list holds a cause with IDPresCau 5, that cause is selected. With no match the
                // selection becomes null and Item keeps its IDPresCau, because the setter only
                // copies non-null values.
                SelectedPresCau = PresCauList?.FirstOrDefault(c => c.IDPresCau == Item?.IDPresCau);
            }
            catch (Exception ex)
            {
                // On a failed load the picker gets an empty list rather than a stale or null one,
                // and the error is shown.
                PresCauList = new ObservableCollection<PresCauModel>();
                AlertMessage(ex.Message);
            }
        }

        private string _currentDateDescription;
        public string CurrentDateDescription
        {
            get { return _currentDateDescription; }
            set { SetProperty(ref _currentDateDescription, value); }
        }

        /// <summary>
        /// An empty value makes Save close the modal page and makes LoadCau load both kinds of
        /// cause.
        /// </summary>
        public string CalendarActionSource { get; set; }        
    }
}
