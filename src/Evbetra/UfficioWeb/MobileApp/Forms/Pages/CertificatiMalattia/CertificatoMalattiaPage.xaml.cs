/*
 * Builds the page from its compiled XAML and binds it to a view model sharing the embedded upload
 * control's attachment list.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.CertificatiMalattia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CertificatoMalattiaPage : ContentPage
    {
        public CertificatoMalattiaPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent creates UploadFileList, whose BindingContext must
            // already hold an UploadFileListViewModel or this line throws.
            BindingContext = new CertificatoMalattiaViewModel(((UploadFileListViewModel)UploadFileList.BindingContext).AttachmentList);

        }
    }
}
