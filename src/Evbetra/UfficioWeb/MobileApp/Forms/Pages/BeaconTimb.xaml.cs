using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.BeaconServices;
using UfficioWebMobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System.Linq;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    // Classe responsabile con lettura del Beacon durante la timbratura

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BeaconTimb : ContentPage
    {
        /// <summary>
        /// Resolved again each time the page appears, not once in the constructor.
        /// </summary>
        IAltBeaconService beaconService;
        public List<SharedBeacon> Data { get; set; }
        public BeaconTimbViewModel model { get; set; }

        // Gestione evento in caso di selezione del beacon
        public EventHandler BeaconSelected;
        public BeaconTimb()
        {
            InitializeComponent();

            // Lista dei beacon rilevati
            Data = new List<SharedBeacon>();
            model = new BeaconTimbViewModel();

            // click del pulsante entrata
            ButtonEntra.Clicked += async delegate
            {
                // The buttons do nothing until at least one beacon has been seen.
                if (model.BeaconData != null)
                {
                    // Verso 1 marks entry and 2 marks exit; subscribers read it from model after
                    // the event fires.
                    model.Verso = 1;
                    BeaconSelected?.Invoke(this, EventArgs.Empty);
                    // The event is raised before the modal closes, so handlers still see this
                    // page's model.
                    await Navigation.PopModalAsync();
                }
            };

            // click del pulsante uscita
            ButtonEsci.Clicked += async delegate
            {
                if (model.BeaconData != null)
                {
                    model.Verso = 2;
                    BeaconSelected?.Invoke(this, EventArgs.Empty);
                    await Navigation.PopModalAsync();
                }
            };
        }

        /// <summary>
        /// Only the first beacon in the list is used, whatever the others are.
        /// </summary>
        private void OnListChanged()
        {
            // Se il numero dei beacon è maggiore di 0
            if (Data != null && Data.Count > 0)
            {
                //  VIENE PRESO IL PRIMO BEACON
                SharedBeacon beaconsd = Data.First();
                // Inserisce nella lable l'id del beacon pushato
                StatusBeacon.Text = beaconsd.Id;
                // BeaconData keeps the last beacon even when the list is later cleared, so the
                // buttons stay active.
                model.BeaconData = beaconsd;

            }
        }

        void OnBeaconListChanged(object s, BeaconListChangedArgs e) { Data = e.Data; OnListChanged(); }

        void OnBeaconDataClearing(object s, EventArgs e) { Data.Clear(); OnListChanged(); }

        async void OnDismissButtonClicked(object sender, EventArgs args)
        {
            await Navigation.PopModalAsync();
        }

        // Quando si carica la pagina della timbratura richiama le funzioni per la ricerca del beacon
        protected override void OnAppearing()
        {
            base.OnAppearing();

            beaconService = Helpers.Resolver.Resolve<IAltBeaconService>();
            // Added on every appearance and removed on every disappearance.
            beaconService.ListChanged += OnBeaconListChanged;
            beaconService.DataClearing += OnBeaconDataClearing;
            beaconService.InitializeService();
            
        }
        //Quando si chiude la schermata, funzione richiamata per il blocco ricerca del beacon
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            beaconService.ListChanged -= OnBeaconListChanged;
            beaconService.DataClearing -= OnBeaconDataClearing;
            // Ranging, then monitoring, then the service itself are stopped when the page goes
            // away.
            beaconService.StopRanging();
            beaconService.StopMonitoring();
            beaconService.StopService();
        }
    }
    public class BeaconTimbViewModel
    {
        // Dati presi dal beacon all'interno dell'App per la timbratura
        public SharedBeacon BeaconData { get; set; }
        public int Verso { get; set; }


    }
}
