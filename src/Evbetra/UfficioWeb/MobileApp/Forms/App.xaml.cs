/*
 * Bootstraps the Xamarin.Forms app by loading log level and request timeout from preferences,
 * configuring a Serilog file logger, building the dependency-injection container and showing the
 * main page. Lifecycle handlers start the background service on start and resume and stop it on
 * sleep. On start and resume, a background task asks the proxy for an https portal URL to replace
 * a stored non-https one.
 */
using Evbetra.UfficioWeb.MobileApp.BeaconServices;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using LiteDB;
using LocalNotifications;
using Matcha.BackgroundService;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Logging;
using Serilog;
using System;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public partial class App : global::Xamarin.Forms.Application
    {
        private MenuPageFactory _menuPageFactory;

        public App(IPlatformHelpers platformHelpers, IAltBeaconService platformBeacon)
        {
            // The database mapping is configured before SetupServices opens the LiteDB file, so
            // the UserDb singleton is created with its mapping already in place.
            InitializeComponent();
            UserDb.ConfigureMapping();
            // If a preference read or conversion throws, the exception is swallowed and the static
            // defaults stay: Information level and a 20-second timeout. When the log level key is
            // missing, Warning is used instead.
            try
            {
                levelSwitch.MinimumLevel = (Serilog.Events.LogEventLevel)Preferences.Get("loglevelnew", (int)Serilog.Events.LogEventLevel.Warning);
                WebRequestTimeout = TimeSpan.FromSeconds(Preferences.Get("WebRequestTimeout", 20));
            }
            catch (Exception) { }

            // The file sink accepts Verbose, so levelSwitch alone decides what gets written. Files
            // roll daily, at most 7 are kept, and each is capped at 1 GiB (1073741824 = 1024³
            // bytes).
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.ControlledBy(levelSwitch)
                .WriteTo.File(AppConstants.LogFilePath, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}", fileSizeLimitBytes: 1073741824, rollingInterval: RollingInterval.Day, retainedFileCountLimit: 7)
                .CreateLogger();

            // The container must be built before anything is resolved, so this call has to come
            // before the MenuPageFactory resolve below.
            SetupServices(platformHelpers, platformBeacon);

            _menuPageFactory = Resolver.Resolve<MenuPageFactory>();

            DependencyService.Get<INotificationManager>().Initialize();

            Log.Verbose("Main App Start");

            MainPage = new MasterDetailContainerPage();
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            int periodtime = 60;
            // The periodic call is registered with a 60-second period before the service starts;
            // OnSleep and OnResume only stop and restart it.
            BackgroundAggregatorService.Add(() => new PeriodicWebCall(periodtime));

            BackgroundAggregatorService.StartBackgroundService();
            Log.Verbose($"OnStart Event and BackgroundService Started with PeriodicWebCall={periodtime}");

            // Check for https portal URL in background (fire-and-forget)
            _ = Task.Run(() => CheckHttpsPortalUrl());
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            BackgroundAggregatorService.StopBackgroundService();
            Log.Verbose($"OnSleep Event and BackgroundService Stopped");
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            BackgroundAggregatorService.StartBackgroundService();
            Log.Verbose($"OnResume Event and BackgroundService Started");

            // Check for https portal URL when app resumes (fire-and-forget)
            _ = Task.Run(() => CheckHttpsPortalUrl());
        }

        /// <summary>
        /// Checks if the stored portal URL uses HTTPS.
        /// If a different valid portal URL is found, replaces the stored URL with it.
        /// </summary>
        private async Task CheckHttpsPortalUrl()
        {
            try
            {
                var settingsService = Evbetra.UfficioWeb.MobileApp.Forms.Helpers.Resolver.Resolve<SettingsService>();
                string url = settingsService.GetWebApiUrl();

                if (string.IsNullOrEmpty(url) || url.StartsWith("https"))
                    return; // Already HTTPS or no URL stored

                var web = new UfficioWebProxy();
                string httpsPortalUrl = await web.GetValidPortalUrl(url);

                // The stored URL is replaced only when the proxy returns a non-empty value that
                // differs. An empty result or the same URL leaves the setting unchanged.
                if (!string.IsNullOrEmpty(httpsPortalUrl) && httpsPortalUrl != url)
                {
                    settingsService.SetWebApiUrl(httpsPortalUrl);
                }
            }
            catch (Exception)
            {
                // Silent failure - do not interrupt app startup
            }
        }

        #region Dependency Injection

        public static IServiceProvider ServiceProvider { get; set; }
        public static string DatabaseNoSqlLogPath { get; set; }

        private void SetupServices(IPlatformHelpers platformHelpers, IAltBeaconService platformBeacon)
        {
            var services = new ServiceCollection();

            services.AddSingleton<IPlatformHelpers>(platformHelpers);
            services.AddSingleton<IAltBeaconService>(platformBeacon);
            // The LiteDatabase is opened once here and shared for the app's lifetime. With
            // Upgrade=true, LiteDB can open a data file written by an older engine version.
            services.AddSingleton<IUserDb>(new UserDb(new LiteDatabase($"Filename={AppConstants.NOSQLFilePath};Upgrade=true")));

            services.AddTransient<UfficioWebRestClient>();
            services.AddTransient<RestClientWrapper>();
            services.AddTransient<UfficioWebProxy>();

            // SessionService and SettingsService are singletons, so every resolve returns the same
            // instance and their state is shared. The REST client, proxy and navigation services
            // are transient, so each resolve builds a new one.
            services.AddSingleton<SessionService>();
            services.AddSingleton<SettingsService>();
            services.AddTransient<MenuPageFactory>();

            services.AddTransient<INavigationService, NavigationService>();
            services.AddSingleton<IDisplayNotifications, DisplayNotifications>(); 
            services.AddTransient<LogFilesService>();

            // Scans the assembly that holds INavigationService and registers every class
            // implementing IService or IViewModel, so new services and view models need no line of
            // their own here.
            services.Scan(scan =>
                scan
                    .FromAssemblyOf<INavigationService>()
                    .AddClasses(classes => classes.AssignableTo<IService>())
                    .AddClasses(classes => classes.AssignableTo<IViewModel>())
            );

            services.AddLogging(builder =>
            {
                // Routes Microsoft.Extensions.Logging loggers into the static Serilog logger
                // configured in the constructor.
                builder.AddSerilog();
            });

            services.AddHttpClient();

            ServiceProvider = services.BuildServiceProvider();
        }

        #endregion

        /// <summary>
        /// Set timeout for web requests
        /// </summary>
        public static TimeSpan WebRequestTimeout = new TimeSpan(0, 0, 0, 20, 0);
        /// <summary>
        /// The static initializer runs before the constructor, so the switch already exists when
        /// the constructor sets its level from preferences. Changing MinimumLevel later affects the
        /// running logger immediately.
        /// </summary>
        public static Serilog.Core.LoggingLevelSwitch levelSwitch = new Serilog.Core.LoggingLevelSwitch(Serilog.Events.LogEventLevel.Information);
    }
}
