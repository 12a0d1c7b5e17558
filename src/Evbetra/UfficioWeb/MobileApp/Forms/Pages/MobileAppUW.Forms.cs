/*
 * Lets a user browse the device's log files, read one, upload logs and adjust logging settings,
 * and hosts the app's flyout menu with its detail pages. LogViewPage lists the files from
 * LogFilesService and, when one is tapped, pushes a LogFileRender that has already loaded that
 * file's text. MasterDetailContainerPage sends each menu selection either to an action or to a new
 * detail page. Opening or closing the flyout reloads the menu items, and the page shows a modal
 * login page on appearing when SessionService has no current user.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
	public class HomePageViewModel : ViewModel
	{
		public HomePageViewModel(ILogger<HomePageViewModel> log)
		{
		}
	}
}

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
	public partial class LogFileRender : ContentPage
	{
		private Services.LogFilesService logservice;
		private ILogger< LogFileRender> log;

		public LogFileRender ()
		{
			InitializeComponent ();
			logservice = Helpers.Resolver.Resolve<Services.LogFilesService>();
			log = Helpers.Resolver.Resolve<ILogger<LogFileRender>>();
		}

		string logFile;
		/// <summary>
		/// The path is stored only after the content is read, so if reading throws, a later send
		/// uses the previous path. Call this before the send button is used.
		/// </summary>
		public async Task LoadFile(string file)
		{
			FileContent.Text = await logservice.GetLogContent(file);
			logFile = file;
		}

		/// <summary>
		/// The button is disabled only after a successful upload, so a failed send can be retried.
		/// </summary>
		async void SendLog_Clicked(object sender, System.EventArgs e)
		{
			try
			{
                await logservice.UploadLog(logFile);
                SendLog.IsEnabled=false;
			}
			catch (Exception ex)
			{
				log.LogError(ex,"Unable to send all log by mail");
				await DisplayAlert("Error", "Unable to send all log by mail", "OK");
			}
		}

	}

}

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogViewPage : ContentPage
    {
        private Services.LogFilesService _logservice;
        private Services.SettingsService _settingsService;

        public LogViewPage()
        {
            InitializeComponent();
            _logservice = Helpers.Resolver.Resolve<Services.LogFilesService>();
            _settingsService = Helpers.Resolver.Resolve<Services.SettingsService>();
            loglevel.TextChanged += Loglevel_TextChanged;
            webrequesttimeout.TextChanged += Webrequesttimeout_TextChanged;

            // The list is built once, here, so files created later appear only when a new page is
            // constructed. Each path is wrapped in a FileInfo so the tap handler can cast the item
            // back and read FullName.
            LogList.ItemsSource = _logservice.GetLogFiles().Select(f => new System.IO.FileInfo(f));

            DeviceID.Text = _settingsService.GetDeviceId();

            SendAllLog.Clicked +=async (object sender, EventArgs e) =>
            {
                try
                {
                    await _logservice.UploadAllLogs();
                    SendAllLog.IsEnabled = false;
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, "Unable to send all log by mail");
                    await DisplayAlert("Error", "Unable to send all log by mail", "OK");
                }

            };

        }

        private void Webrequesttimeout_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged fires on every keystroke, so typing 30 first sees 3, which is below the
            // 5 to 120 second range and is ignored, and then 30, which is saved and applied.
            // Non-numeric text also leaves the previous value in place.
            if(int.TryParse(webrequesttimeout.Text, out int newlimit) && newlimit>=5 && newlimit<=120)
            {
                Preferences.Set("WebRequestTimeout", newlimit);
                App.WebRequestTimeout = new TimeSpan(0, 0, 0, newlimit,0);
          }
        }

        private void Loglevel_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only 0 to 4 is accepted and cast to LogEventLevel, so Verbose (0) through Error (4)
            // can be chosen but Fatal (5) cannot.
            if (int.TryParse(loglevel.Text, out int newlevel) && newlevel >= 0 && newlevel <= 4)
            {
                Preferences.Set("loglevelnew", newlevel);
                App.levelSwitch.MinimumLevel = (Serilog.Events.LogEventLevel)newlevel;
            }
        }

        protected override void OnAppearing()
		{
			base.OnAppearing();
            // Setting Text raises the TextChanged handlers, which store and apply these values
            // again. When nothing is stored, the defaults are Warning (3) and 20 seconds.
            loglevel.Text = Preferences.Get("loglevelnew", (int)(Serilog.Events.LogEventLevel.Warning)).ToString();
            webrequesttimeout.Text = Preferences.Get("WebRequestTimeout", 20).ToString();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        async void LogList_ItemTapped(System.Object sender, global::Xamarin.Forms.ItemTappedEventArgs e)
        {
            var logView =new LogFileRender();
            // The file is loaded before navigation, so the page appears already filled.
            await logView.LoadFile(((System.IO.FileInfo)e.Item).FullName);
            await Navigation.PushAsync(logView);
        }
    }

}

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
	/// <summary>
	/// Derived from MasterDetailPage, this page hosts the flyout menu and
	/// shows the page of the selected menu item as its detail.
	/// </summary>
	public class MasterDetailContainerPage : MasterDetailPage
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public MasterDetailContainerPage()
		{
			Title = "Evbetra Mobile";
			var masterPage = new MenuPage();
			Master = masterPage;
			this.OpenDatailPage(MenuPageFactory.CreateInitialPage());

			// Handle the selection
			masterPage.MenuItemSelectedEvent += async (menuItem) => await MenuItemSelected(menuItem);
			// IsPresentedChanged fires both when the flyout opens and when it closes, so the items
			// load twice per open-close cycle.
			IsPresentedChanged+= async (sender, e) => 
				            await ((MenuPageViewModel)masterPage.BindingContext).LoadItemsAsync();
        }

		public async Task MenuItemSelected(MainMenuItem menuItem)
		{
			// The type check is exact, so a subclass of OpenUffWebPageMenuAction goes down the
			// factory path instead.
			if (menuItem.TargetType.Equals(typeof(OpenUffWebPageMenuAction)))
			{
				var action = new OpenUffWebPageMenuAction();
				await action.OpenUffWebPage(menuItem);
			}
			else
			{
				var navFactory = new MenuPageFactory();
				OpenDatailPage(navFactory.CreatePage(menuItem));
			}
		}

		public void OpenDatailPage(Page pageDetail)
		{
			var menuItemPageFactory = new MenuPageFactory();
			// A fresh NavigationPage replaces the whole previous detail stack.
			var navigationPage = new NavigationPage(pageDetail)
			{ BarBackgroundColor = Styles.NavigationBarBackgroundColor, BarTextColor =Styles.NavigationBarTextColor };
			
			Detail = navigationPage;
			IsPresented = false;
		}
		/// <summary>
		/// Function triggered when page appears in flyoutpage.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			var sessSvc = Helpers.Resolver.Resolve<SessionService>();
			// This check runs every time the page appears, so the login modal is pushed again as
			// long as no user info is recorded.
			if (sessSvc.GetCurrentUserInfo() == null)
			{
				var loginPage = new LoginPage();
				await this.Navigation.PushModalAsync(loginPage);
			}
            this.IsPresented = false;
        }
	}
}
