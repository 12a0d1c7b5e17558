/*
 * Decides whether the running Android device counts as a tablet or a phone, based on its current
 * screen configuration.
 */
using Android.Content;
using Evbetra.UfficioWeb.MobileApp.Forms.Droid.Enums;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Droid
{
    public class Devices
    {
        public static DeviceFormType GetDeviceFormType(Context context)
        {
            // The cutoff is inclusive: a smallest width of 600 dp gives Tablet, and 599 dp gives
            // Phone.
            bool isTablet = context.Resources.Configuration.SmallestScreenWidthDp >= 600;

            return isTablet ? DeviceFormType.Tablet : DeviceFormType.Phone;
        }
    }

}
