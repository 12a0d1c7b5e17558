/*
 * Shows the details of one list item by wrapping the received CertificatoMalattiaListModel in a
 * detail view model that the page's XAML bindings read from.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model.CertificatiMalattia;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.CertificatiMalattia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CertificatoMalattiaDetailPage : ContentPage
    {
        public CertificatoMalattiaDetailPage(CertificatoMalattiaListModel certificatoMalattia)
        {
            // Creates the controls declared in the XAML.
            InitializeComponent();
            BindingContext = new CertificatoMalattiaDetailViewModel(certificatoMalattia);
        }
    }
}
