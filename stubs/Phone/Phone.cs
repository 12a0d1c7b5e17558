// Stands in for the app's Android head: the phone's implementations of the platform interfaces (app
// version, files, QR camera, quitting, beacons, local notifications) and its sensors (NFC, GPS), driven
// by typed commands, and the start of the app on the phone's screen.
using Evbetra.UfficioWeb.MobileApp.BeaconServices;
using Evbetra.UfficioWeb.MobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Droid;
using Evbetra.UfficioWeb.MobileApp.Forms.Droid.Enums;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.Xamarin.Nfc;
using LocalNotifications;
using System.Globalization;
using UfficioWebMobileApp.Forms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Stubs.Phone
{
    public class Phone : Host, IPlatformHelpers, IAltBeaconService, INotificationManager
    {
        TaskCompletionSource<string> asked;
        string askedVerb;
        List<SharedBeacon> beacons = new List<SharedBeacon>();
        bool ranging;

        // The data folder and the screen width default to PHONE_DATA_DIR and PHONE_SCREEN_WIDTH (in dp).
        public Phone(string dataFolder = null, double? screenWidthDp = null)
            : base(dataFolder ?? Environment.GetEnvironmentVariable("PHONE_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "phone-data"),
                  screenWidthDp ?? (double.TryParse(Environment.GetEnvironmentVariable("PHONE_SCREEN_WIDTH"), NumberStyles.Float, CultureInfo.InvariantCulture, out var width) ? width : 411))
        {
            VisualElementExtension.ToastDisplayed += Toast;
            VisualElementExtension.SnackBarDisplayed += SnackBar;
            // Xamarin.Essentials' Browser opens the page in a browser and its Vibration makes the
            // device vibrate. The stubs raise these events instead, and the phone only prints
            // them.
            Browser.Opened += Opened;
            Vibration.Vibrated += Vibrated;
            // Xamarin.Essentials' file picker shows the system's document picker. Here the pick
            // waits for a typed file command, and its path, or null for "file" alone, becomes the
            // answer.
            FilePicker.Choose = () => Ask("file", "FILES open: type file <path>");
            // The app uploads its logs to the base address in this preference; PHONE_LOG_UPLOAD_URL sets it.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PHONE_LOG_UPLOAD_URL")))
                Preferences.Set("LogUploadUrl", Environment.GetEnvironmentVariable("PHONE_LOG_UPLOAD_URL"));
        }

        public bool NotificationsReady { get; private set; }

        public event EventHandler<BeaconListChangedArgs> ListChanged;
        public event EventHandler DataClearing;

        protected override bool WaitingForUser => asked != null;

        protected override Application CreateApp()
        {
            var context = new Android.Content.Context();
            // On a device, Android fills this from the display. Here it is the shorter side of the
            // stub screen: with the default 411 dp width, the height is max(730.7, 640), so the
            // value is 411.
            context.Resources.Configuration.SmallestScreenWidthDp = (int)Math.Min(Device.Info.ScaledScreenSize.Width, Device.Info.ScaledScreenSize.Height);
            Device.SetIdiom(Devices.GetDeviceFormType(context) == DeviceFormType.Tablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
            DependencyService.RegisterSingleton<INotificationManager>(this);
            return new App(this, this);
        }

        protected override bool DeviceCommand(string verb, string argument)
        {
            switch (verb)
            {
                case "scan":
                case "file":
                    if (askedVerb != verb)
                        Print("(the " + (verb == "scan" ? "camera" : "file picker") + " is not open)");
                    else
                        Reply(argument == "" ? null : argument);
                    return true;
                case "nfc":
                    if (!NfcReader.Current.PresentTag(argument.Split('|').Select(t => t.Trim()).ToArray()))
                        Print("(no NFC reading in progress)");
                    return true;
                case "gps":
                    var numbers = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                    Geolocation.Position = numbers.Length == 2 ? new Location(numbers[0], numbers[1]) : null;
                    return true;
                case "beacon":
                    beacons = argument.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(Beacon).ToList();
                    if (!ranging)
                        Print("(no beacon scan running)");
                    else if (beacons.Count == 0)
                        DataClearing?.Invoke(this, EventArgs.Empty);
                    else
                        ListChanged?.Invoke(this, new BeaconListChangedArgs(beacons.ToList()));
                    return true;
            }
            return false;
        }

        // "id major minor [distance [name]]"
        static SharedBeacon Beacon(string text)
        {
            var words = text.Trim().Split(' ', 5, StringSplitOptions.RemoveEmptyEntries);
            return new SharedBeacon
            {
                Id = words[0],
                Major = int.Parse(words[1], CultureInfo.InvariantCulture),
                Minor = int.Parse(words[2], CultureInfo.InvariantCulture),
                Distance = words.Length > 3 ? words[3] : "1",
                Name = words.Length > 4 ? words[4] : words[0],
            };
        }

        void Toast(string message) => Print("TOAST " + message);

        void SnackBar(Xamarin.CommunityToolkit.UI.Views.Options.SnackBarOptions options) => Print("SNACKBAR " + options.Message + " [" + options.ActionButtonText + "]");

        void Opened(string address) => Print("OPEN " + address);

        void Vibrated() => Print("VIBRATE");

        public string GetAppVersion() => typeof(App).Assembly.GetName().Version.ToString(3);

        public void KillApplication() => Quit = true;

        // Kept in the app's files folder, as on the phone.
        public string SaveImageAndGetFileFullPath(string fileName, byte[] byteArrayImage)
        {
            var path = Path.Combine(DataFolder, "files", fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, byteArrayImage);
            return path;
        }

        public void ShowSavedFile(string fullFilePath) => Print("FILE " + fullFilePath + " (" + new FileInfo(fullFilePath).Length + " bytes)");

        // The camera stays open until the user types "scan <code>", or "scan" alone to close it.
        public Task<string> ScanAsync() => Ask("scan", "CAMERA open: type scan <code>");

        protected override bool CloseDeviceScreen()
        {
            if (asked == null)
                return false;
            Reply(null);
            return true;
        }

        void Reply(string answer)
        {
            var pending = asked;
            asked = null;
            askedVerb = null;
            pending.SetResult(answer);
        }

        Task<string> Ask(string verb, string line)
        {
            asked = new TaskCompletionSource<string>();
            askedVerb = verb;
            Print(line);
            return asked.Task;
        }

        public void InitializeService()
        {
            ranging = true;
            if (beacons.Count > 0)
                Main.Post(_ => ListChanged?.Invoke(this, new BeaconListChangedArgs(beacons.ToList())), null);
        }

        public void StopRanging() => ranging = false;

        public void StopMonitoring() => ranging = false;

        public void StopService() => ranging = false;

        public void Initialize() => NotificationsReady = true;

        public override void Dispose()
        {
            if (App != null)
                Main.Invoke(() =>
                {
                    App.SendSleep();
                    Resolver.Resolve<IUserDb>().Db.Dispose();
                    return 0;
                });
            Serilog.Log.CloseAndFlush();
            VisualElementExtension.ToastDisplayed -= Toast;
            VisualElementExtension.SnackBarDisplayed -= SnackBar;
            Browser.Opened -= Opened;
            Vibration.Vibrated -= Vibrated;
            FilePicker.Choose = null;
            base.Dispose();
        }
    }
}
