/*
 * A Xamarin.Forms page bound to a resolved StrListViewModel, whose back button opens the enclosing
 * master-detail menu instead of navigating back.
 */
namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    using Helpers;
    using MvvmFramework;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StrPage : BaseView
    {
        public StrPage()
        {
            this.InitializeComponent();
            var viewModel = Resolver.Resolve<StrListViewModel>();
            this.BindingContext = viewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // The cast requires the grandparent to be a MasterDetailContainerPage, or it throws.
            var parent = (MasterDetailContainerPage)this.Parent.Parent;
            parent.IsPresented = true;
            // Returning true marks the press as handled, so the platform does no default back
            // navigation.
            return true;
        }
    }
}
