/*
 * Copies named styles from the application's resources into static fields for code-built views.
 * They are read when Styles is first used, so Application.Current and these keys must be loaded
 * before then.
 */
using Evbetra.UfficioWeb.MobileApp.Forms;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public partial class Styles
    {
        public static Style LabelStyleSmall = (Style)Application.Current.Resources["LabelStyleSmall"];
        public static Style LabelStyleSmallBold = (Style)Application.Current.Resources["LabelStyleSmallBold"];
        

        public static Style LabelStyle = (Style)Application.Current.Resources["LabelStyle"];
        public static Style LabelStyleBold = (Style)Application.Current.Resources["LabelStyleBold"];


        

        public static Style ButtonStyle = (Style)Application.Current.Resources["ButtonStyle"];
        public static Style ButtonStyleCancel = (Style)Application.Current.Resources["ButtonStyleCancel"];
    }
}
