/*
 * Builds the row for each Cedo entry, shaped like the notice row. Its label binds to the item's
 * Descriz text, and the ViewCell wrapper lets a DataTemplate create one row per item.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using UfficioWebMobileApp.ClientServerShared;
using UfficioWebMobileApp.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CedoListCell : ContentView
    {
        public CedoListCell()
        {
            InitializeComponent();

            // Resolved against each row's CedoForView binding context.
            LabelDescrizCedo.SetBinding(Label.TextProperty, new Binding(CedoForView.FIELD_NAME_Descriz));
            LayoutContainer.MinimumHeightRequest = DeviceHelper.OnPlatform(100, 100, 130);
            // All three platform choices get the same padding; only the minimum height above
            // differs, with 130 for the third choice.
            LayoutContainer.Padding = DeviceHelper.OnPlatform(
                new Thickness(15, 20, 5, 20), 
                new Thickness(15, 20, 5, 20),
                new Thickness(15, 20, 5, 20));
        }
    }

    public class CedoListViewCell : ViewCell
    {
        public CedoListViewCell()
        {
            this.View = new CedoListCell();
        }
    }
}
