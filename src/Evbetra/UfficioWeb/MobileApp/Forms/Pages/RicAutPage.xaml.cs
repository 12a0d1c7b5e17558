/*
 * Page that takes its view model from the resolver, opens a modal creation page whose event
 * reports back to that view model, and makes the back button show the side menu.
 */
using System;

using Xamarin.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public partial class RicAutPage : BaseView
    {
        public const string PAGE_STRING_ID = "Richieste";
        public RicAutPage()
        {
            InitializeComponent();
            BindingContext = Resolver.Resolve<RicAutViewModel>();
        }

        public void CreateNewRic(object sender, EventArgs e)
        {
            var page = new CreateNewRic(null, false);
            var context = (CreateNewRicViewModel)page.BindingContext;
            // Subscribed before the push so the modal's event reaches this page's view model.
            context.NewLeaveOfAbsenceRequested += ((RicAutViewModel)BindingContext).NewLeaveOfAbsence;
            Navigation.PushModalAsync(new NavigationPage(page));
        }
        
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage)Parent.Parent).IsPresented = true;
            // Returning true consumes the press, so the back button opens the menu instead of
            // leaving the page.
            return true;
        }
    }
}
