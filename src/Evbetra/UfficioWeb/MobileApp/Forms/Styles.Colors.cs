using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public partial class Styles
    {
        /// <summary>
        /// Bar colours of the navigation pages; the same blue and white as the browser toolbar of OpenUffWebPageMenuAction.
        /// </summary>
        public static Color NavigationBarBackgroundColor = Color.FromHex("#0288D1");
        public static Color NavigationBarTextColor = Color.White;
    }
}
