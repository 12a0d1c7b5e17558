/*
 * Keeps two device-local settings in Xamarin.Essentials Preferences. The Web API address is cached
 * per instance after its first non-null read. The device id is generated once, stored, and reused
 * on later launches.
 */
namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    /// <summary>
    /// Gestione impostazioni di base
    /// </summary>
    public class SettingsService
    {
        private static string SETTINGS_KEY_WEB_API_URL = "SETTINGS_KEY_WEB_API_URL";
        /// <summary>
        /// Filled by GetWebApiUrl and reset by SetWebApiUrl; while the stored value is null it
        /// stays null, so every call rereads Preferences.
        /// </summary>
        private string? _webApiUrlCache;

        public bool IsWebApiUrlInitialized()
        {
            // Reads Preferences directly, so the cache plays no part here.
            return global::Xamarin.Essentials.Preferences.Get(SETTINGS_KEY_WEB_API_URL, null) != null;
        }

        public string? GetWebApiUrl()
        {
            if (this._webApiUrlCache == null)
                this._webApiUrlCache = global::Xamarin.Essentials.Preferences.Get(SETTINGS_KEY_WEB_API_URL, null);

            return this._webApiUrlCache;
        }

        public void SetWebApiUrl(string url)
        {
            // Clearing the cache makes the next GetWebApiUrl reread the value just stored.
            this._webApiUrlCache = null;
            global::Xamarin.Essentials.Preferences.Set(SETTINGS_KEY_WEB_API_URL, url);
        }

        //Ottenimento dell'Id del device
        private static string SETTINGS_KEY_DEVICE_ID = "SETTINGS_KEY_DEVICE_ID";
        /// <summary>
        /// Computed on the first GetDeviceId in the process and then shared by all instances, so
        /// Preferences is read at most once.
        /// </summary>
        static readonly Lazy<string> _deviceId = new Lazy<string>(() => InternalGetDeviceId());

        private static string InternalGetDeviceId()
        {

            var deviceId = global::Xamarin.Essentials.Preferences.Get(SETTINGS_KEY_DEVICE_ID, "");

            if (!string.IsNullOrWhiteSpace(deviceId))
            {
                return deviceId;
            }
            else
            {
                deviceId = System.Guid.NewGuid().ToString();
                global::Xamarin.Essentials.Preferences.Set(SETTINGS_KEY_DEVICE_ID, deviceId);
                return deviceId;
            }
        }

        public string GetDeviceId()
        {
           

            return _deviceId.Value;
        }
    }
}
