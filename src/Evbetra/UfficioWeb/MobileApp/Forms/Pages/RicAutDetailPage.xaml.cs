/*
 * Detail page whose XAML-built controls bind to a view model wrapping the PresRicAuthDto passed to
 * its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RicAutDetailPage : ContentPage
    {
        public RicAutDetailPage(UfficioWebMobile.Shared.PresRicAuthDto ricAuth)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the bindings it creates resolve against this
            // view model.
            this.BindingContext = new Evbetra.UfficioWeb.MobileApp.Forms.Pages.RicAut.RicAutDetailViewModel(ricAuth);
        }
    }
}
