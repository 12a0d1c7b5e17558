/*
 * Builds the row shown for each notice in the notice list. The label is bound to the item's
 * Oggetto text, and the ViewCell wrapper lets a DataTemplate create one row per item, which passes
 * the row's binding context down to the view.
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
    public partial class AvvisiListaCell : ContentView
    {
        public AvvisiListaCell()
        {
            InitializeComponent();

            // The relative binding is resolved against each row's AvvisoForView, so the path must
            // match that property's name.
            LabelOggettoAvviso.SetBinding(Label.TextProperty, new Binding(AvvisoForView.FIELD_NAME_Oggetto));
            LayoutContainer.MinimumHeightRequest = DeviceHelper.OnPlatform(100, 100, 130);
            LayoutContainer.Padding = DeviceHelper.OnPlatform(
                new Thickness(15, 20, 5, 20), 
                new Thickness(15, 20, 5, 20),
                new Thickness(15, 20, 5, 20));
        }
    }

    public class AvvisiListaViewCell : ViewCell
    {
        public AvvisiListaViewCell()
        {
            this.View = new AvvisiListaCell();
        }
    }
}
