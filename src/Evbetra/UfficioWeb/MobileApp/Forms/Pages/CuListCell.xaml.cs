/*
 * Lays out one CU row, binding its label to the Descriz property of the row's CuForView and sizing
 * its container for each platform.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CuListCell : ContentView
    {
        public CuListCell()
        {
            InitializeComponent();
            LabelDescrizCu.SetBinding(Label.TextProperty, CuForView.FIELD_NAME_Descriz);
            // The platform in the third argument gets a minimum height of 130 and the other two
            // get 100; the padding is the same on all three.
            LayoutContainer.MinimumHeightRequest = DeviceHelper.OnPlatform<int>(100, 100, 130);
            LayoutContainer.Padding = DeviceHelper.OnPlatform(
                new Thickness(15, 20, 5, 20),
                new Thickness(15, 20, 5, 20),
                new Thickness(15, 20, 5, 20));
        }
    }
}
