using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StrDetailPage : BaseView
    {
        public StrDetailPage(StrWeekDayModel current)
        {
            InitializeComponent();
            var viewModel = Resolver.Resolve<StrDetailViewModel>();
            // Set before the binding context: the title and the first load read Current.
            viewModel.Current = current;
            BindingContext = viewModel;
        }
    }
}
