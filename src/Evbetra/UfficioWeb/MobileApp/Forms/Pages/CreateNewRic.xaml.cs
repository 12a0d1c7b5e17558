/*
 * Code-behind for a modal page that builds its view model from an optional date and calendar flag
 * and refreshes it at once. While visible, it answers messaging-center requests by showing an
 * alert or closing the modal, and drops both subscriptions on disappearing.
 */
using System;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateNewRic : ContentPage
    {
        public CreateNewRic(DateTime? preselectedDate = null, bool isFromCalendar = false)
        {
            InitializeComponent();

            // The view model must be assigned before the refresh command runs, because the cast on
            // the next line reads it back from BindingContext.
            BindingContext = new CreateNewRicViewModel(preselectedDate, isFromCalendar);

            ((CreateNewRicViewModel)BindingContext).RefreshCmd.Execute(null);
        }

        private void OnUndoClick(object sender, EventArgs args)
        {
            Navigation.PopModalAsync();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Both subscriptions use this page as subscriber, so the matching Unsubscribe calls in
            // OnDisappearing remove exactly these.
            MessagingCenter.Subscribe<MvvmDisplayAlertMessage>(
                this,
                "MvvmDisplayAlertMessage",
                r => DisplayAlert("Info", r.Message, "OK"));

            MessagingCenter.Subscribe<MvvmCloseDialog>(
                this,
                "MvvmCloseDialog",
                async r => await Navigation.PopModalAsync());

            // Apri il picker in modo da mostrare all'utente che deve scegliere degli elementi
            if(((CreateNewRicViewModel)BindingContext).SelectedPresCau == null && pkCausale.Items.Count > 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    pkCausale.Focus();
                });
            }
        }

        protected override void OnDisappearing()
        {
            // Without unsubscribing, a hidden page could still show alerts or pop a modal.
            MessagingCenter.Unsubscribe<MvvmDisplayAlertMessage>(this, "MvvmDisplayAlertMessage");
            MessagingCenter.Unsubscribe<MvvmCloseDialog>(this, "MvvmCloseDialog");
            base.OnDisappearing();
        }
    }
}
