/*
 * Tabbed page whose tabs and layout come from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Timb
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class TimbTabPage : TabbedPage
     {
        public TimbTabPage()
        {
            // Loads the content declared in the page's XAML; the constructor adds nothing else.
            InitializeComponent();
        }
    }
}
