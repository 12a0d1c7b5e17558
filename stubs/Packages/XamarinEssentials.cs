// Stands in for the Xamarin.Essentials package (its library throws on every device call off a phone):
// only the members the app calls. Device state comes from the phone stand-in through the settable
// Geolocation.Position and FilePicker.Choose; Browser.Opened and Vibration.Vibrated tell it what the app did.
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;
using Xamarin.Forms;
using Color = System.Drawing.Color;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();

        /// <summary>
        /// Values live in one JSON file under the local application data folder, which is read
        /// whole on every get and rewritten whole on every set, unlike Xamarin.Essentials, which
        /// uses the platform's preference store.
        /// </summary>
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "xamarin.essentials.preferences.json");

        public static string Get(string key, string defaultValue) => Read().TryGetValue(key, out var value) ? value : defaultValue;

        public static int Get(string key, int defaultValue) =>
            Read().TryGetValue(key, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        static Dictionary<string, string> Read()
        {
            lock (gate)
                return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        // As on the phone, setting null removes the key.
        static void Write(string key, string value)
        {
            lock (gate)
            {
                var values = Read();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        /// <summary>
        /// Always Internet, unlike Xamarin.Essentials, which reports the device's current network
        /// access.
        /// </summary>
        public static NetworkAccess NetworkAccess { get; } = NetworkAccess.Internet;
    }

    public readonly struct DevicePlatform
    {
        readonly string name;
        internal DevicePlatform(string name) => this.name = name;
        public override string ToString() => name;
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;
        internal DeviceIdiom(string name) => this.name = name;
        public override string ToString() => name;
    }

    public enum DeviceType { Unknown, Physical, Virtual }

    public static class DeviceInfo
    {
        /// <summary>
        /// Model gives the host's OS description, Manufacturer a fixed Unknown and DeviceType
        /// always Virtual, where Xamarin.Essentials reports the device's own values.
        /// </summary>
        public static string Model => RuntimeInformation.OSDescription;
        public static string Manufacturer => "Unknown";
        public static string Name => Environment.MachineName;
        public static string VersionString => Environment.OSVersion.Version.ToString();
        public static DevicePlatform Platform => new DevicePlatform(Device.RuntimePlatform);
        public static DeviceIdiom Idiom => new DeviceIdiom(Device.Idiom == TargetIdiom.Unsupported ? "Unknown" : Device.Idiom.ToString());
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    // The phone stand-in grants every permission.
    public static class Permissions
    {
        public abstract class BasePermission { }
        public class Camera : BasePermission { }
        public class Flashlight : BasePermission { }
        public class StorageWrite : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission => Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission => Task.FromResult(PermissionStatus.Granted);
    }

    public static class Vibration
    {
        public static event Action Vibrated;

        public static void Vibrate() => Vibrated?.Invoke();
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public Color PreferredToolbarColor { get; set; }
        public Color PreferredControlColor { get; set; }
    }

    public static class Browser
    {
        // Raised with the address the app opens; the phone stand-in shows it.
        public static event Action<string> Opened;

        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(uri, new BrowserLaunchOptions { LaunchMode = launchMode });

        /// <summary>
        /// The launch mode and colours are ignored and the result is always true; nothing is
        /// opened, unlike Xamarin.Essentials, which launches a browser.
        /// </summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchOptions options)
        {
            Opened?.Invoke(new Uri(uri).AbsoluteUri);
            return Task.FromResult(true);
        }
    }

    public static class ColorConverters
    {
        // #RGB, #ARGB, #RRGGBB or #AARRGGBB.
        public static Color FromHex(string hex)
        {
            hex = hex.Replace("#", "");
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6)
                hex = "FF" + hex;
            if (hex.Length != 8)
                throw new ArgumentException("Not a hexadecimal color: " + hex, nameof(hex));
            return Color.FromArgb(int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }
    }

    public enum DistanceUnits { Kilometers, Miles }

    public class Location
    {
        const double MeanEarthRadiusKm = 6371.0;
        const double KmPerMile = 1.609344;

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool IsFromMockProvider { get; set; }

        // Great-circle distance by the haversine formula.
        public static double CalculateDistance(Location locationStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double Rad(double degrees) => degrees * Math.PI / 180.0;
            var dLat = Rad(latitudeEnd - locationStart.Latitude);
            var dLon = Rad(longitudeEnd - locationStart.Longitude);
            var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Rad(locationStart.Latitude)) * Math.Cos(Rad(latitudeEnd)) * Math.Pow(Math.Sin(dLon / 2), 2);
            var km = MeanEarthRadiusKm * 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
            return units == DistanceUnits.Miles ? km / KmPerMile : km;
        }
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        /// <summary>
        /// The accuracy argument is ignored and kept nowhere, while Xamarin.Essentials keeps it as
        /// DesiredAccuracy.
        /// </summary>
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) => Timeout = timeout;

        public TimeSpan Timeout { get; set; }
    }

    public class FeatureNotSupportedException : NotSupportedException { }

    public class FeatureNotEnabledException : InvalidOperationException { }

    public class PermissionException : UnauthorizedAccessException { }

    public static class Geolocation
    {
        static readonly object gate = new object();
        static Location position;
        static TaskCompletionSource<Location> nextFix = new TaskCompletionSource<Location>(TaskCreationOptions.RunContinuationsAsynchronously);

        // The position of the phone stand-in; null means no fix.
        public static Location Position
        {
            get { lock (gate) return position; }
            set
            {
                lock (gate)
                {
                    position = value;
                    if (value == null)
                        return;
                    nextFix.TrySetResult(value);
                    nextFix = new TaskCompletionSource<Location>(TaskCreationOptions.RunContinuationsAsynchronously);
                }
            }
        }

        // Without a fix, waits for one until the request's timeout and then returns null, as a device does.
        public static async Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            Task<Location> fix;
            lock (gate)
            {
                if (position != null)
                    return position;
                fix = nextFix.Task;
            }
            return await Task.WhenAny(fix, Task.Delay(request.Timeout)) == fix ? fix.Result : null;
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class FilePicker
    {
        // Set by the phone stand-in: asks the user for a file's path; null or empty cancels the pick.
        public static Func<Task<string>> Choose { get; set; }

        public static async Task<FileResult> PickAsync()
        {
            var path = Choose == null ? null : await Choose();
            return string.IsNullOrEmpty(path) ? null : new FileResult(path);
        }
    }

    public static class WebAuthenticator
    {
        // Walks the portal's sign-in redirects, as the system browser would, until one points at the
        // app's callback scheme; a flow that stops elsewhere ends as a cancelled sign-in does.
        public static async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            var address = url;
            // At most 20 redirects are followed; a longer chain also ends in the cancel below.
            for (var hop = 0; hop < 20; hop++)
            {
                using var response = await client.GetAsync(address);
                if ((int)response.StatusCode / 100 != 3 || !response.Headers.TryGetValues("Location", out var locations))
                    break;
                var location = locations.First();
                if (location.StartsWith(callbackUrl.Scheme + ":", StringComparison.OrdinalIgnoreCase))
                    return new WebAuthenticatorResult(location);
                address = new Uri(address, location);
            }
            throw new TaskCanceledException("The sign-in did not return to " + callbackUrl);
        }
    }

    public class WebAuthenticatorResult
    {
        // Reads the parameters of the callback address, from both its query and its fragment.
        internal WebAuthenticatorResult(string callback)
        {
            var start = callback.IndexOfAny(new[] { '?', '#' });
            if (start < 0)
                return;
            foreach (var pair in callback.Substring(start + 1).Split(new[] { '&', '?', '#' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = pair.IndexOf('=');
                var key = equals < 0 ? pair : pair.Substring(0, equals);
                var value = equals < 0 ? "" : pair.Substring(equals + 1);
                Properties[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
        }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public string AccessToken => Properties.TryGetValue("access_token", out var token) ? token : null;

        public string RefreshToken => Properties.TryGetValue("refresh_token", out var token) ? token : null;
    }
}
