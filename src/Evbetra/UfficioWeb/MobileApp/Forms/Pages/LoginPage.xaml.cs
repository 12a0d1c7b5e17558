/*
 * Login screen whose fields bind to a LoginViewModel taken from Resolver. Each time the page
 * appears, the user name, password and message are cleared. If the web API URL is not set up, the
 * initial setup page opens as a modal. A user name passed in through SetInformationBeforeAppearing
 * is filled in once, and the view model's single sign-on state is then refreshed on a background
 * task. Pressing Back closes the whole application.
 */
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using UfficioWebMobileApp.Forms;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public partial class LoginPage : ContentPage
    {
        LoginViewModel _loginViewModel;
        SessionService _sessionService;
        SettingsService _settingsService;

        /// <summary>
        /// Set before the page is shown and cleared once OnAppearing has used it, so only the next
        /// appearance fills in that user name.
        /// </summary>
        UserInfo _oldUserInfoToUseOnAppearing;
        public LoginPage()
        {
            _loginViewModel = Resolver.Resolve<LoginViewModel>();
            _sessionService = Resolver.Resolve<SessionService>();
            _settingsService = Resolver.Resolve<SettingsService>();

            InitializeComponent();
            BindingContext = _loginViewModel;
        }

        public void SetInformationBeforeAppearing(UserInfo oldUserInfoToUseOnAppearing)
        {
            _oldUserInfoToUseOnAppearing = oldUserInfoToUseOnAppearing;
        }

        protected override async void OnAppearing()
        {
            // Cleared on every appearance, so no earlier credentials or message stay on screen.
            _loginViewModel.UserName = "";
            _loginViewModel.Password = "";
            _loginViewModel.MessageInfo = "";

            if (!_settingsService.IsWebApiUrlInitialized())
            {
                // The await ends once the modal is on screen, not when it is closed, so the rest
                // of this method runs while setup is showing.
                await Navigation.PushModalAsync(new Settings.InitialSetupPage(true));
            }

            if (_oldUserInfoToUseOnAppearing != null)
            {
                _loginViewModel.UserName = _oldUserInfoToUseOnAppearing.Username;
                _oldUserInfoToUseOnAppearing = null;
            }
            base.OnAppearing();

            await Task.Run(async () =>
            {
                await _loginViewModel.RefreshSSOState();
            });
        }

        protected override bool OnBackButtonPressed()
        {
            // On this page, Back closes the application instead of going back. Returning true
            // marks the press as handled.
            Resolver.Resolve<IPlatformHelpers>().KillApplication();
            return true;
        }
    }
}
