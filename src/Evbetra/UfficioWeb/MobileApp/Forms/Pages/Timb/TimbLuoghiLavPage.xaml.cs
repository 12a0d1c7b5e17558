/*
 * Runs a clock through the page's view model, starting it on appearing only when the current time
 * is visible and stopping its timer on each disappearing; the back button opens the master-detail
 * menu instead.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Timb
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimbLuoghiLavPage : ContentPage
    {

        public TimbLuoghiLavPage()
        {
            InitializeComponent();
            BindingContext = new TimbLuoghiLavViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if ((BindingContext as TimbLuoghiLavViewModel).IsCurrentTimeVisible)
            {
                (BindingContext as TimbLuoghiLavViewModel).StartClockCmd.Execute(null);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as TimbLuoghiLavViewModel).StopClockTimerCmd.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage)Parent.Parent).IsPresented = true;
            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
