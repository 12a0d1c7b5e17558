// Stands in for the phone's activity that hosts a Xamarin.Forms application: starts it, shows its pages
// (appearing, disappearing, back button, flyout menu), answers its alerts, action sheets and prompts, and
// passes it the user's touches, one command at a time, on the main thread.
using System.Globalization;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs.Phone
{
    public abstract class Host : IDisposable
    {
        readonly Display display = new Display();
        readonly StringBuilder output = new StringBuilder();
        readonly List<object> dialogs = new List<object>();
        List<Page> appeared = new List<Page>();
        static string processFolder;

        protected Host(string dataFolder, double screenWidthDp)
        {
            // The app reads its folders from these, so they are set before it starts. .NET answers an
            // empty path for a folder that does not exist.
            DataFolder = Path.GetFullPath(dataFolder);
            // The app keeps the paths it computed first in static fields, so a process serves one data folder.
            if ((processFolder ??= DataFolder) != DataFolder)
                throw new InvalidOperationException("this process already runs the phone on " + processFolder);
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(DataFolder, ".local", "share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(DataFolder, ".config"));
            foreach (var folder in new[] { Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolder.ApplicationData })
                Environment.GetFolderPath(folder, Environment.SpecialFolderOption.Create);

            // The phone's language: Italian unless PHONE_CULTURE names another.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture =
                new CultureInfo(Environment.GetEnvironmentVariable("PHONE_CULTURE") ?? "it-IT");
            Main = new MainThread();
            Main.Crashed += e => Print("CRASH (the app would close) " + e);
            Device.PlatformServices = new PlatformServices(Main, Path.Combine(DataFolder, "store"), Print, () => Quit = true);
            Ticker.SetDefault(null);
            Device.Info = new Screen(screenWidthDp, Math.Max(screenWidthDp * 16 / 9, 640));
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) =>
                Ask(a, "ALERT " + a.Title + ": " + a.Message + (a.Accept != null ? " [ok=" + a.Accept + "]" : "") + " [cancel=" + a.Cancel + "]"));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, a) =>
                Ask(a, "ACTIONS " + a.Title + ": " + string.Join(" | ", Choices(a).Select((c, i) => "choose " + (i + 1) + "=" + c)) + (a.Cancel != null ? " [cancel=" + a.Cancel + "]" : "")));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, a) =>
                Ask(a, "PROMPT " + a.Title + ": " + a.Message + " [ok <text>=" + a.Accept + "] [cancel=" + a.Cancel + "]" + (string.IsNullOrEmpty(a.InitialValue) ? "" : " (" + a.InitialValue + ")")));
        }

        public string DataFolder { get; }

        public MainThread Main { get; }

        public Application App { get; private set; }

        public bool Quit { get; protected set; }

        // How long a command may take before the page is drawn anyway.
        public TimeSpan WaitLimit { get; set; } = TimeSpan.FromSeconds(40);

        public const string Help = @"tap N | row N            touch element or list row N
type N TEXT              put TEXT in entry N (and press enter)
pick N ITEM              choose ITEM (its text or its number) in picker N
toggle N                 flip switch or check box N
date N YYYY-MM-DD        set date picker N (time N HH:MM for a time picker)
back | menu              the back button | open the side menu
pull                     pull down the list to refresh it
ok [TEXT] | cancel | choose N|TEXT   answer an alert, a prompt, an action sheet
scan [CODE] | file [PATH] | nfc TEXT[|TEXT] | gps LAT LON (gps alone: no fix) | beacon ID MAJOR MINOR [DISTANCE [NAME]][;...]
sleep | resume | wait [SECONDS] | show | quit";

        protected abstract Application CreateApp();

        // Commands of the device itself (sensors and the like); false when the verb is not one of them.
        protected abstract bool DeviceCommand(string verb, string argument);

        // True while the app waits for the user (a scan, for instance), so that its work counts as settled.
        protected abstract bool WaitingForUser { get; }

        // Closes what the device shows over the app (the camera, for instance); false when nothing is open.
        protected abstract bool CloseDeviceScreen();

        public void Print(string line)
        {
            lock (output)
                output.AppendLine(line);
        }

        // Creates and starts the app and returns what it printed and its first page.
        public string Start()
        {
            Main.Invoke(() =>
            {
                App = CreateApp();
                // As on Android, the page under a closed modal appears before the closing code goes on.
                App.ModalPopped += (sender, e) => UpdateShown();
                App.SendStart();
                return 0;
            });
            return Settled();
        }

        public string Render() => Main.Invoke(() =>
        {
            var text = new StringBuilder();
            lock (dialogs)
                foreach (var dialog in dialogs)
                    text.AppendLine("(waiting for an answer to: " + Describe(dialog) + ")");
            return text + (App?.MainPage == null ? "(no page)" + Environment.NewLine : display.Draw(Root()));
        });

        // Runs one command line and returns what was printed meanwhile, then the page.
        public string Execute(string line)
        {
            if (Quit)
                return "(the app has quit)" + Environment.NewLine;
            var words = (line ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return Settled();
            var verb = words[0].ToLowerInvariant();
            var argument = words.Length > 1 ? words[1].TrimStart() : "";
            try
            {
                if (verb == "wait")
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument == "" ? "1" : argument, CultureInfo.InvariantCulture)));
                else
                    Main.Invoke(() => { Run(verb, argument); return 0; });
            }
            catch (Exception e)
            {
                Print("ERROR " + e.Message);
            }
            return Settled();
        }

        void Run(string verb, string argument)
        {
            var parts = argument.Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1] : "";
            switch (verb)
            {
                case "tap":
                case "row":
                    Act(parts[0], t => t.Tap ?? t.Toggle);
                    break;
                case "toggle":
                    Act(parts[0], t => t.Toggle);
                    break;
                case "type":
                    Act(parts[0], t => t.Type == null ? null : () => t.Type(rest));
                    break;
                case "pick":
                    Act(parts[0], t => t.Pick == null ? null : () => t.Pick(rest));
                    break;
                case "date":
                case "time":
                    Act(parts[0], t => t.Date == null ? null : () => t.Date(rest));
                    break;
                case "back":
                    Back();
                    break;
                case "menu":
                    if (Root() is FlyoutPage flyout)
                        flyout.IsPresented = true;
                    else
                        Print("(this page has no menu)");
                    break;
                case "ok":
                case "cancel":
                case "choose":
                    Answer(verb, argument);
                    break;
                case "sleep":
                    App.SendSleep();
                    break;
                case "resume":
                    App.SendResume();
                    break;
                case "quit":
                    App.SendSleep();
                    Quit = true;
                    break;
                case "pull":
                    (display.Pull ?? throw new ArgumentException("nothing here refreshes on a pull"))();
                    break;
                case "show":
                    break;
                case "help":
                    Print(Help);
                    break;
                default:
                    if (!DeviceCommand(verb, argument))
                        Print("(unknown command " + verb + ")");
                    break;
            }
        }

        void Act(string number, Func<Target, Action> action)
        {
            if (!int.TryParse(number, out var n) || n < 1 || n > display.Targets.Count)
                throw new ArgumentException("no element " + number);
            (action(display.Targets[n - 1]) ?? throw new ArgumentException("element " + n + " does not take that command"))();
        }

        Page Root() => App.NavigationProxy.ModalStack.LastOrDefault() ?? App.MainPage;

        // As on Android, the back button first dismisses an open dialog or device screen.
        void Back()
        {
            var root = Root();
            bool asking;
            lock (dialogs)
                asking = dialogs.Count > 0;
            if (asking)
                Answer("cancel", "");
            else if (CloseDeviceScreen())
                return;
            else if (root is FlyoutPage flyout && flyout.IsPresented)
                flyout.IsPresented = false;
            else if (root.SendBackButtonPressed())
                return;
            else if (App.NavigationProxy.ModalStack.Count > 0)
                App.NavigationProxy.PopModalAsync();
            else
            {
                Print("(back left the app)");
                App.SendSleep();
            }
        }

        void Ask(object dialog, string line)
        {
            lock (dialogs)
                dialogs.Add(dialog);
            Print(line);
        }

        static List<string> Choices(ActionSheetArguments a) =>
            (a.Destruction != null ? new[] { a.Destruction } : new string[0]).Concat(a.Buttons ?? new string[0]).ToList();

        static string Describe(object dialog) => dialog switch
        {
            AlertArguments a => "alert " + a.Title + ": ok or cancel",
            ActionSheetArguments a => "actions " + a.Title + ": " + string.Join(" | ", Choices(a).Select((c, i) => "choose " + (i + 1) + "=" + c)) + " or cancel",
            PromptArguments a => "prompt " + a.Title + ": ok <text> or cancel",
            _ => "",
        };

        void Answer(string verb, string argument)
        {
            object dialog;
            lock (dialogs)
            {
                dialog = dialogs.FirstOrDefault() ?? throw new ArgumentException("nothing to answer");
                dialogs.RemoveAt(0);
            }
            switch (dialog)
            {
                case AlertArguments a:
                    a.SetResult(verb == "ok" && a.Accept != null);
                    break;
                case PromptArguments a:
                    a.SetResult(verb == "ok" ? argument : null);
                    break;
                case ActionSheetArguments a when verb == "choose":
                    var choices = Choices(a);
                    var index = int.TryParse(argument, out var n) ? n - 1 : choices.IndexOf(argument);
                    a.SetResult(index >= 0 && index < choices.Count ? choices[index] : throw new ArgumentException("no choice " + argument));
                    break;
                case ActionSheetArguments a:
                    a.SetResult(a.Cancel);
                    break;
            }
        }

        // Waits until the main thread has nothing left to do, showing and hiding pages as they change,
        // then returns what was printed and the page.
        string Settled()
        {
            var end = DateTime.UtcNow + WaitLimit;
            while (true)
            {
                if (Quiet() && !Main.Invoke(UpdateShown))
                    break;
                if (DateTime.UtcNow > end)
                {
                    Print("(still busy after " + WaitLimit.TotalSeconds + " s)");
                    break;
                }
                Thread.Sleep(10);
            }
            string printed;
            lock (output)
            {
                printed = output.ToString();
                output.Clear();
            }
            return printed + (Quit ? "(the app has quit)" + Environment.NewLine : Render());
        }

        bool Idle
        {
            get
            {
                bool asking;
                lock (dialogs)
                    asking = dialogs.Count > 0;
                return Main.QueueEmpty && (Main.Operations == 0 || asking || WaitingForUser);
            }
        }

        bool Quiet()
        {
            var posts = Main.Posts;
            if (!Idle)
                return false;
            Thread.Sleep(50);
            return Idle && Main.Posts == posts;
        }

        // Pages newly shown get Appearing (and may now show dialogs), pages no longer shown Disappearing.
        bool UpdateShown()
        {
            if (App?.MainPage == null)
                return false;
            var now = Display.Shown(Root());
            foreach (var page in now)
                page.IsPlatformEnabled = true;
            var gone = appeared.Except(now).Reverse().ToList();
            var come = now.Except(appeared).ToList();
            appeared = now;
            foreach (var page in gone)
                page.SendDisappearing();
            foreach (var page in come)
            {
                WebEngine.WatchAll(page);
                page.SendAppearing();
            }
            return gone.Count + come.Count > 0;
        }

        public virtual void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            Main.Stop();
            // The app's process ends with the phone: the pages it left subscribed hear nothing more.
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }
    }
}
