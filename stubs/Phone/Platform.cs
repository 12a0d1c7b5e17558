// Stands in for the phone's Xamarin.Forms platform layer (what Forms.Init sets up on a device): the main
// thread with its message loop, the platform services, the animation ticker, the system styles and the
// screen.
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs.Phone
{
    // The UI thread: runs posted work one item at a time and counts the async void methods in flight.
    public sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int queued, operations;
        long posts;

        public MainThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        // Receives what escapes from posted work, as an unhandled exception on the UI thread would.
        public event Action<Exception> Crashed;

        public bool IsCurrent => Thread.CurrentThread == thread;

        public int Operations => Volatile.Read(ref operations);

        public bool QueueEmpty => Volatile.Read(ref queued) == 0;

        public long Posts => Interlocked.Read(ref posts);

        // Work posted after Stop (by the timers of a closed app) is dropped.
        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref queued);
            Interlocked.Increment(ref posts);
            try { queue.Add(() => d(state)); }
            catch (InvalidOperationException) { Interlocked.Decrement(ref queued); }
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public override SynchronizationContext CreateCopy() => this;

        public T Invoke<T>(Func<T> work)
        {
            if (IsCurrent)
                return work();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try { done.SetResult(work()); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            try { return done.Task.GetAwaiter().GetResult(); }
            catch (Exception e) { ExceptionDispatchInfo.Capture(e).Throw(); throw; }
        }

        public void Stop() => queue.CompleteAdding();

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { Crashed?.Invoke(e); }
                finally { Interlocked.Decrement(ref queued); }
            }
        }
    }

    public sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly MainThread main;
        readonly string storeFolder;
        readonly Action<string> print;
        readonly Action quit;

        public PlatformServices(MainThread main, string storeFolder, Action<string> print, Action quit)
        {
            this.main = main;
            this.storeFolder = storeFolder;
            this.print = print;
            this.quit = quit;
        }

        public bool IsInvokeRequired => !main.IsCurrent;

        /// <summary>
        /// This is always light, while Android's platform services follow the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => main.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker(main);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's text sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            NamedSize.Caption => 12,
            _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(storeFolder);

        /// <summary>
        /// Android's platform services start an activity to view the address, but here it is only
        /// printed.
        /// </summary>
        public void OpenUriAction(Uri uri) => print("OPEN " + uri.AbsoluteUri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => main.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication() => quit();

        // No renderer measures text here: a view asks for one line of the screen's width.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(double.IsInfinity(widthConstraint) ? Device.Info.ScaledScreenSize.Width : widthConstraint, 20));
    }

    sealed class PhoneTicker : Ticker
    {
        readonly MainThread main;
        Timer timer;

        public PhoneTicker(MainThread main) => this.main = main;

        protected override void EnableTimer() => timer = new Timer(_ => main.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    // Android's application storage, kept in a folder of the phone's data folder.
    sealed class FolderStore : IIsolatedStorageFile
    {
        readonly string root;

        public FolderStore(string root) => this.root = root;

        string Full(string path) => Path.Combine(root, path.TrimStart('/'));

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    public sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            // Each style is an empty label style, while Android fills these from the theme's text
            // appearances, such as size and color.
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }

    public sealed class Screen : DeviceInfo
    {
        public Screen(double widthDp, double heightDp) => ScaledScreenSize = new Size(widthDp, heightDp);

        public override Size PixelScreenSize => new Size(ScaledScreenSize.Width * ScalingFactor, ScaledScreenSize.Height * ScalingFactor);

        public override Size ScaledScreenSize { get; }

        /// <summary>
        /// This is fixed here, while on Android it is the display's density and varies by device.
        /// With the default 411 dp width, the pixel width is 411 × 2.625 ≈ 1079.
        /// </summary>
        public override double ScalingFactor => 2.625;
    }
}
