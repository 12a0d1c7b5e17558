using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Helpers
{
    public static class DeviceHelper
    {
        /// <summary>
        /// One value per platform: iOS, Android, and any other platform.
        /// </summary>
        public static T OnPlatform<T>(T iOS, T android, T other)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                default:
                    return other;
            }
        }
    }
}
