/*
 * Shows the app's main menu as a list bound to MenuPageViewModel and passes each picked item to
 * subscribers of MenuItemSelectedEvent. The logout entry is handled on the page itself: after the
 * user confirms, it clears the session through SessionService. When SessionService raises
 * UserInfoDeletedEvent, the page shows a modal LoginPage, but only if no user is current. The
 * constructor resolves the shared services before wiring the handlers, and the view model fills
 * its list only when LoadItemsAsync is called.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public const string PAGE_STRING_ID_LOGOUT_COMMAND = "Logout";

        /// <summary>
        /// Raised for every selected menu item except the one titled "Disconnetti", which never
        /// reaches subscribers.
        /// </summary>
        public event Action<MainMenuItem> MenuItemSelectedEvent;

        private void notifyMenuItemSelected(MainMenuItem menuItem)
        {
            if (MenuItemSelectedEvent != null)
                MenuItemSelectedEvent(menuItem);
        }

        private LoginPage _loginPage;

        MenuPageViewModel _menuPageViewModel;
        LoginViewModel _loginViewModel;

        Services.SessionService _sessionService;

        /// <summary>
        /// Guards wireEvents so each handler is attached only once; attaching twice would run each
        /// handler twice per event.
        /// </summary>
        bool _eventsWired;
        void wireEvents()
        {
            if (_eventsWired)
                return;

            _eventsWired = true;

            MenuListView.ItemSelected += async (object sender, SelectedItemChangedEventArgs args) =>
            {
                if (args.SelectedItem != null)
                {
                    // Clearing the selection lets the same item be tapped again. This raises
                    // ItemSelected again with a null item, which the null check above ignores.
                    MenuListView.SelectedItem = null;
                    var mainMenuItem = (MainMenuItem)args.SelectedItem;

                    // Logout is recognised by its displayed title, so renaming that menu title
                    // would turn it into an ordinary item.
                    if (mainMenuItem.Title == "Disconnetti")
                    {
                        var msg = "Procedere con il logout dell'utente? \nDopo questa operazione sarà possibile  rientrare nell'app inserendo login e password.";
                        // DisplayAlert returns true only for the "Esci" button, and the session is
                        // cleared with a null message.
                        if (await DisplayAlert("", msg, "Esci", "Resta collegato"))
                            _sessionService.ClearUserInfoAndCastRetDifAndNotifyUserInfoDeleted(null);
                    }
                    else
                    {
                        notifyMenuItemSelected(mainMenuItem);
                    }
                }
            };

            _sessionService.UserInfoDeletedEvent += async (message, oldUSerInfo) =>
            {
                await showLoginPage(message, oldUSerInfo);
            };
        }

        public MenuPage()
        {
            InitializeComponent();

            _menuPageViewModel = new MenuPageViewModel();
            // Must be resolved before wireEvents, because that method subscribes to
            // _sessionService.
            _sessionService = Helpers.Resolver.Resolve<Services.SessionService>();
            _loginViewModel = Helpers.Resolver.Resolve<LoginViewModel>();

            Title = "Menu";
            BackgroundColor = Color.White;
            BindingContext = _menuPageViewModel;
            wireEvents();
        }

        protected override bool OnBackButtonPressed()
        {
            Helpers.Resolver.Resolve<IPlatformHelpers>().KillApplication();
            return true; //so it never passes the command up to the base class
        }

        async Task showLoginPage(string messaggioOpzionalePerUtente, UserInfo oldUserInfoCredentials )
        {
            // If a user is already current when the event fires, nothing is pushed.
            if (_sessionService.GetCurrentUserInfo() == null)
            {
                // One LoginPage instance is reused; SetInformationBeforeAppearing hands it the
                // previous credentials before each push.
                if (_loginPage == null)
                {
                    _loginPage = new LoginPage();
                }

                _loginPage.SetInformationBeforeAppearing(oldUserInfoCredentials);

                await Navigation.PushModalAsync(_loginPage);
            }
        }

    }


    public class MenuPageViewModel : Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework.ViewModel
    {
        Services.SessionService _sessionService;

        public MenuPageViewModel()
        {
            _sessionService = Helpers.Resolver.Resolve<Services.SessionService>();
        }

        /// <summary>
        /// Contains no await, so it completes synchronously; it replaces the whole collection, so
        /// the ItemsList setter raises a change.
        /// </summary>
        public async Task LoadItemsAsync()
        {
            ItemsList = new System.Collections.ObjectModel.ObservableCollection<MainMenuItem>(MenuPageFactory.CurrentMenu());
        }

        System.Collections.ObjectModel.ObservableCollection<MainMenuItem> _itemsList;

        public System.Collections.ObjectModel.ObservableCollection<MainMenuItem> ItemsList
        {
            get { return _itemsList; }
            private set
            {
                // Raises a change only when a different collection reference is assigned.
                if (_itemsList != value)
                {
                    _itemsList = value;
                    OnPropertyChanged();
                }
            }
        }

        MainMenuItem currentMenuItem;
        public MainMenuItem CurrentMenuItem
        {
            get { return currentMenuItem; }
            set
            {
                // Unlike ItemsList, this raises a change on every assignment, even when the same
                // item is set again.
                currentMenuItem = value;
                OnPropertyChanged();
            }
        }

        string _footerInfoLabel;
        public string FooterInfoLabel
        {
            get { return _footerInfoLabel; }
            private set
            {
                _footerInfoLabel = value;
                OnPropertyChanged();
            }
        }


    }



}
