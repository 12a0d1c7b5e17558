using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework
{
    /// <summary>
    /// Page bound to a ViewModel: tells it when the page appears and, while shown, displays the
    /// alerts that view models send.
    /// </summary>
    public class BaseView : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<MvvmDisplayAlertMessage>(this, MvvmDisplayAlertMessage.DisplayAlert,
                m => DisplayAlert("Info", m.Message, "OK"));
            (BindingContext as ViewModel)?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<MvvmDisplayAlertMessage>(this, MvvmDisplayAlertMessage.DisplayAlert);
            base.OnDisappearing();
        }
    }
}
