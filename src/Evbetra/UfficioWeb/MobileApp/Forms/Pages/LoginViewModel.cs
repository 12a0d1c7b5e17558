/*
 * Drives the login screen as a view model, exposing bindable properties and commands for a
 * password login, a second-factor code step and Microsoft or Google single sign-on. The password
 * and SSO commands validate input and then call LoginAsync or LoginSSOAsync, which purge the local
 * database, call the REST client and close the modal page on success. If the server answers that a
 * second factor is required, LoginAsync stores the returned token and switches from password mode
 * to OTP mode. OtpCommand then sends that token with the user name and code through VerifyCode2FA.
 * UndoOtpCommand returns to password mode.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Login;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using UfficioWebMobileApp;
using UfficioWebMobileApp.ClientServerShared;
using UfficioWebMobileApp.Forms;
using static UfficioWebMobileApp.Forms.RestClient;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class LoginViewModel : ViewModel
    {
        /// <summary>
        /// Local user store, wiped at the start of every password or SSO login attempt.
        /// </summary>
        IUserDb db;
        private readonly ILogger<LoginViewModel> _logger;
        private string _userName;
        private string _password;

        private string _messageInfo;
        private string _code2FA;

        /// <summary>
        /// OtpMode and PwdMode are always set as a pair with opposite values, so exactly one input
        /// step is active.
        /// </summary>
        private bool _otpMode;
        private bool _pwdMode;

        private bool _lastLoginFailed;
        private bool _loginInProgress;
        /// <summary>
        /// Token received with the second-factor challenge; it must survive until OtpCommand runs,
        /// so only a successful verification or UndoOtpCommand clears it.
        /// </summary>
        private string _login2FAToken;

        private bool _isSSOMicrosoftEnabled;
        private bool _isSSOGoogleEnabled;

        private SettingsService _settings;

        private UfficioWebRestClient _restClient;

        public bool LastLoginFailed
        {
            get => _lastLoginFailed;
            set => SetProperty(ref _lastLoginFailed, value);
        }
        public bool LoginInProgress
        {
            get => _loginInProgress;
            set => SetProperty(ref _loginInProgress, value);
        }

        public string Login2FAToken
        {
            get => _login2FAToken;
            set => SetProperty(ref _login2FAToken, value);
        }
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }
        public string MessageInfo
        {
            get => _messageInfo;
            set => SetProperty(ref _messageInfo, value);
        }

        public string Code2FA
        {
            get => _code2FA;
            set => SetProperty(ref _code2FA, value);
        }

        public bool OtpMode
        {
            get => _otpMode;
            set => SetProperty(ref _otpMode, value);
        }

        public bool PwdMode
        {
            get => _pwdMode;
            set => SetProperty(ref _pwdMode, value);
        }

        public bool IsSSOMicrosoftEnabled
        {
            get => _isSSOMicrosoftEnabled;
            set => SetProperty(ref _isSSOMicrosoftEnabled, value);
        }

        public bool IsSSOGoogleEnabled
        {
            get => _isSSOGoogleEnabled;
            set => SetProperty(ref _isSSOGoogleEnabled, value);
        }
        /// <summary>
        /// Starts in password mode; the SSO flags stay false until RefreshSSOState is awaited.
        /// </summary>
        public LoginViewModel(
            IUserDb db, ILogger<LoginViewModel> logger, SettingsService settingsService, UfficioWebRestClient restClient)
        {
            this.db = db;
            PwdMode = true;
            OtpMode = false;
            _logger = logger;
            _settings = settingsService;
            _restClient = restClient;
        }

        /// <summary>
        /// Enables each SSO button by substring search of the provider state string. A string
        /// containing both "Microsoft" and "Google" enables both, one containing neither disables
        /// both, and a null response also disables both.
        /// </summary>
        public async Task RefreshSSOState()
        {

            var stateStr = await _restClient.GetSSOProviderState();
            if (stateStr == null)
            {
                IsSSOMicrosoftEnabled = false;
                IsSSOGoogleEnabled = false;
            }
            else
            {
                IsSSOMicrosoftEnabled = stateStr.Contains("Microsoft");
                IsSSOGoogleEnabled = stateStr.Contains("Google");
            }
        }
        /// <summary>
        /// Rejects a null, empty or whitespace-only user name or password with a message before any
        /// network call is made.
        /// </summary>
        public ICommand LoginCommand =>
            new Command(async () =>
           {
               if (string.IsNullOrWhiteSpace(UserName))
               {
                   MessageInfo = "Inserire un nome utente valido";
                   return;
               }
               if (string.IsNullOrWhiteSpace(Password))
               {
                   MessageInfo = "Inserire una password valida";
                   return;
               }
               await LoginAsync(UserName, Password);
               // The password is cleared after every attempt, successful or not, but UserName is
               // kept because OtpCommand sends it again with the code.
               Password = "";
           });

        /// <summary>
        /// SSO needs no typed credentials, so both fields are cleared afterwards.
        /// </summary>
        public ICommand LoginMicrosoftCommand =>
        new Command(async () =>
       {
           await LoginSSOAsync("Microsoft");
           Password = "";
           UserName = "";
       });
        public ICommand LoginGoogleCommand =>
new Command(async () =>
{
    await LoginSSOAsync("Google");
    Password = "";
    UserName = "";
});

        /// <summary>
        /// An empty code is rejected locally; a non-empty code is sent with UserName and the stored
        /// Login2FAToken, then cleared.
        /// </summary>
        public ICommand OtpCommand =>
        new Command(async () =>
        {
            if (string.IsNullOrWhiteSpace(Code2FA))
            {
                MessageInfo = "Inserire codice";
                return;
            }
            await VerifyCode2FA(UserName, Code2FA);
            Code2FA = "";
        });

        /// <summary>
        /// Abandons the second-factor step by dropping the token and code and returning to password
        /// mode.
        /// </summary>
        public ICommand UndoOtpCommand =>
            new Command(async () =>
            {
                Code2FA = "";
                Login2FAToken = "";
                LoginInProgress = false;
                MessageInfo = "";
                OtpMode = false;
                PwdMode = true;
            });

        /// <summary>
        /// Each of these commands opens another page modally on top of the login page.
        /// </summary>
        public ICommand RetriveCredentialCommand =>
        new Command(async () =>
        {
            await Navigation.PushModalAsync(new LostCredentialsPage());
        });

        public ICommand RegisterUserCommand =>
            new Command(async () =>
            {
                await Navigation.PushModalAsync(new RegisterPage());
            });

        public ICommand WizardSettingCommand =>
            new Command(async () =>
            {
                await Navigation.PushModalAsync(new Settings.InitialSetupPage(false));
            });

        /// <summary>
        /// Runs one password login and maps its outcome to MessageInfo, LastLoginFailed and the
        /// mode flags; LoginInProgress is true only while the attempt runs.
        /// </summary>
        async Task LoginAsync(string userName, string password)
        {
            LoginInProgress = true;
            LastLoginFailed = false;
            MessageInfo = "Autenticazione in corso...";
            // A failed purge is only logged, so the login still proceeds.
            try
            {
                db.PurgeAllDatabase();
            }
            catch (Exception)
            {
                _logger.LogError("Unable purge local database");
            }
            // Catch order matters: AggregateException and TaskCanceledException are reported as
            // server errors, the MFA exception starts the code step, and any other exception is
            // shown as invalid credentials.
            try
            {
                var req = new LoginRequestDto(userName, password);
                await RestClientW.LoginAsync(req);
                LastLoginFailed = false;
                MessageInfo = "";
                await Navigation.PopModalAsync();
            }
            catch (AggregateException ex)
            {
                _logger.LogError("Login user generic error: " + ex.Message);
                MessageInfo = "Errore generico nel contattare il server";
                LastLoginFailed = true;
            }
            catch (TaskCanceledException)
            {
                _logger.LogError("Login user: unable contact server (timeout)");
                MessageInfo = "Non è stato possibile contattare il server";
                LastLoginFailed = true;
            }
            catch (MfaRequredException ex)
            {
                // A second factor is required: the token is kept for VerifyCode2FA, and this is
                // not counted as a failed login.
                Login2FAToken = ex.MfaToken;
                OtpMode = true;
                PwdMode = false;
                LastLoginFailed = false;
                MessageInfo = "";
            }
            catch (Exception)
            {
                // Every exception not matched above, including a rejected password, ends here with
                // the same message.
                MessageInfo = "Username o password non validi";
                LastLoginFailed = true;
            }
            // Reached after every handled outcome, re-enabling the controls.
            LoginInProgress = false;
        }

        /// <summary>
        /// Same flow as LoginAsync but with no MFA branch, so every unmatched exception is shown as
        /// failed or unauthorised authentication.
        /// </summary>
        async Task LoginSSOAsync(string provider)
        {
            LoginInProgress = true;
            LastLoginFailed = false;
            MessageInfo = "Autenticazione in corso...";
            try
            {
                db.PurgeAllDatabase();
            }
            catch (Exception)
            {
                _logger.LogError("Unable purge local database");
            }
            try
            {
                await RestClientW.LoginSSOAsync(provider);
                LastLoginFailed = false;
                MessageInfo = "";
                await Navigation.PopModalAsync();
            }
            catch (AggregateException ex)
            {
                _logger.LogError("Login user generic error: " + ex.Message);
                MessageInfo = "Errore generico nel contattare il server";
                LastLoginFailed = true;
            }
            catch (TaskCanceledException)
            {
                _logger.LogError("Login user: unable contact server (timeout)");
                MessageInfo = "Non è stato possibile contattare il server";
                LastLoginFailed = true;
            }
            catch (Exception)
            {
                MessageInfo = "Autenticazione fallita o utente non abilitato all'accesso";
                LastLoginFailed = true;
            }
            LoginInProgress = false;
        }
        /// <summary>
        /// Completes a login that required a second factor; it assumes LoginAsync has already
        /// stored Login2FAToken.
        /// </summary>
        async Task VerifyCode2FA(string username, string code)
        {
            LoginInProgress = true;
            LastLoginFailed = false;
            MessageInfo = "Verifica codice in corso...";
            try
            {
                // Sends the user name, the stored challenge token and the typed code in one
                // request.
                var req = new Login2FACodeRequestDto(username, Login2FAToken, code);
                await RestClientW.LoginAsync(req);
                LastLoginFailed = false;
                MessageInfo = "";
                Login2FAToken = "";
                OtpMode = false;
                PwdMode = true;
                // On success the view returns to password mode before the page closes, so no OTP
                // state is left behind.
                await Navigation.PopModalAsync();
            }
            catch (TaskCanceledException)
            {
                _logger.LogError("Verify 2FA code: unable contact server (timeout)");
                MessageInfo = "Non è stato possibile contattare il server";
                LastLoginFailed = true;
            }
            catch (Exception)
            {
                // Any non-timeout failure keeps OtpMode and the token, so the user can enter
                // another code or cancel with UndoOtpCommand.
                _logger.LogError("Verify 2FA code failed");
                MessageInfo = "Codice non valido o scaduto";
                LastLoginFailed = true;
            }
            LoginInProgress = false;
        }
    }
}
