/*
 * Home screen of the app, refreshed each time it appears. It reads the current user from the
 * session service, builds the side menu from the services active for that user, fills the user
 * labels and photo, and shows or hides the clock shortcut. It then loads the counters and draws
 * the entries of types 1 and 2 as bars whose filled width is goduto/totale of the full frame. The
 * bar widths are stored in two fields that the LayoutChanged handler reapplies on later layout
 * passes. Shortcut taps open pages through the MasterDetailContainerPage two levels up the parent
 * chain.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Xamarin.Essentials;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using UfficioWebMobileApp.ClientServerShared;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Timb;
using System.Collections.Generic;
namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Used as the page Title in the constructor.
        /// </summary>
        public const string PAGE_STRING_ID = "Home";

        /// <summary>
        /// Resolved once in the constructor and reused for the life of the page.
        /// </summary>
        SessionService _sessionService;
        HomePageViewModel _homePageViewModel;
        DipService _dipservice;
        CastRetDifService _castretdifservice;
        PresCartWebService _presCartWebService;

        UserService _userService { get; set; }

        public HomePage()
        {
            // Services are resolved before InitializeComponent, so the members set up after it can
            // use them.
            _sessionService = Resolver.Resolve<SessionService>();
            _homePageViewModel = Resolver.Resolve<HomePageViewModel>();
            _dipservice = Resolver.Resolve<DipService>();
            _castretdifservice = Resolver.Resolve<CastRetDifService>();
            _userService = Resolver.Resolve<UserService>();
            _presCartWebService = Resolver.Resolve<PresCartWebService>();
            InitializeComponent();
            Title = PAGE_STRING_ID;

            // BottomImage1 starts hidden, but wireEvents still gives it a tap handler.
            BottomImage1.IsVisible = false;


            // style must run before any counter update, because the bar widths are computed from
            // the WidthRequest it sets on the total frames.
            style();
            wireEvents();
            // A layout pass sizes the filled frames from their WidthRequest, which style sets to
            // 1. Reapplying the stored widths here keeps the bars filled. A width of 0 means there
            // is no data, so that bar keeps its requested size.
            LayoutChanged += (s, e) =>
            {
                if (_newWidthFer != 0)
                {
                    var newBounds = new Rectangle(FrameGodutoFer.X, FrameGodutoFer.Y, _newWidthFer, FrameGodutoFer.HeightRequest);
                    FrameGodutoFer.Layout(newBounds);
                }

                if (_newWidthPer != 0)
                {
                    var newBounds = new Rectangle(FrameGodutoPer.X, FrameGodutoPer.Y, _newWidthPer, FrameGodutoPer.HeightRequest);
                    FrameGodutoPer.Layout(newBounds);
                }
            };
        }

        void style()
        {
            BackgroundColor = Color.White;
            // With PositionProportional the offset is the free space (container size minus label
            // size) times the value, so 1 puts a label flush with the right or bottom edge.
            double yPos = 1;
            double xPosRes = 2;
            double xPosGod = 1;
            AbsoluteLayout.SetLayoutFlags(LabelResiduoFer, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(LabelResiduoFer, new Rectangle(xPosRes, yPos, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(LabelGodutoFer, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(LabelGodutoFer, new Rectangle(xPosGod, yPos, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(LabelResiduoPer, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(LabelResiduoPer, new Rectangle(xPosRes, yPos, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(LabelGodutoPer, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(LabelGodutoPer, new Rectangle(xPosGod, yPos, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            // Each size takes one of three per-platform values from DeviceHelper, so the larger
            // value applies on one platform only.
            AbsoluteLayoutFer.HeightRequest = DeviceHelper.OnPlatform<int>(20, 20, 40); 
            AbsoluteLayoutPer.HeightRequest = DeviceHelper.OnPlatform<int>(20, 20, 40); 
            FrameTotaleFer.WidthRequest = DeviceHelper.OnPlatform<int>(250, 250, 400); 
            FrameTotalePer.WidthRequest = DeviceHelper.OnPlatform<int>(250, 250, 400);
            FrameTotaleFer.HeightRequest = DeviceHelper.OnPlatform<int>(25, 25, 50); 
            FrameTotalePer.HeightRequest = DeviceHelper.OnPlatform<int>(25, 25, 50);
            // The filled frames start 1 unit wide and are widened to their share of the total
            // width by updateCastRetDifInfoAsync.
            FrameGodutoFer.WidthRequest = DeviceHelper.OnPlatform<int>(1, 1, 1); 
            FrameGodutoPer.WidthRequest = DeviceHelper.OnPlatform<int>(1, 1, 1);
            FrameGodutoFer.HeightRequest = DeviceHelper.OnPlatform<int>(25, 25, 50); 
            FrameGodutoPer.HeightRequest = DeviceHelper.OnPlatform<int>(25, 25, 50);

            BottomContainerGrid.BackgroundColor = Color.Black.MultiplyAlpha(0.8);
            BottomContainerGrid.HeightRequest = DeviceHelper.OnPlatform<int>(50, 50, 70);
            var images = new List<Image>() { BottomImage1, BottomImage2, BottomImage3 };
            foreach (var item in images)
            {
                // Each shortcut image is made square using the same per-platform size.
                item.WidthRequest = item.HeightRequest = DeviceHelper.OnPlatform<int>(45, 45, 65);
            }
            BottomImage1.Source = "task.png";
            BottomImage2.Source = "clock.png";
            BottomImage3.Source = "avvisi.png";
                
        }

        void wireEvents()
        {
            var tapRecognizer1 = new TapGestureRecognizer();
            // Each tap creates a new page instance.
            tapRecognizer1.Tapped += (s, e) => { this.showPageFromShortcut(new RicAutPage()); };
            this.BottomImage1.GestureRecognizers.Add(tapRecognizer1);


            var tapRecognizer2 = new TapGestureRecognizer();
            tapRecognizer2.Tapped += (s, e) =>
            {
                // The flag is read at tap time. Until updateUserInfoAsync has set it, it stays
                // false, so TimbPage opens.
                if (_isTimbLuoghiLavActive)
                    this.showPageFromShortcut(new TimbLuoghiLavPage());
                else
                    this.showPageFromShortcut(new TimbPage());
            };
            this.BottomImage2.GestureRecognizers.Add(tapRecognizer2);

            var tapRecognizer3 = new TapGestureRecognizer();
            tapRecognizer3.Tapped += (s, e) => { this.showPageFromShortcut(new AvvisiListaPage()); };
            this.BottomImage3.GestureRecognizers.Add(tapRecognizer3);
        }


        private void showPageFromShortcut(Page page)
        {
            // Expects this page to sit inside a container whose own parent is a
            // MasterDetailContainerPage. With any other hierarchy the cast yields null and the tap
            // does nothing.
            var mdcp = this.Parent.Parent as MasterDetailContainerPage;
            if (mdcp != null)
            {
                mdcp.OpenDatailPage(page);
            }
        }

        /// <summary>
        /// User info is awaited first, so the counters load only after the menu and labels are
        /// done. CheckPasswordValidity is started without being awaited.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await updateUserInfoAsync();

            await updateCastRetDifInfoAsync();

            CheckPasswordValidity();

        }

        /// <summary>
        /// Returning true consumes the back press, so the master menu opens instead of the page
        /// closing. The cast relies on the same parent chain as showPageFromShortcut.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage)Parent.Parent).IsPresented = true;
            return true;

        }

        #region Implementation of Readers

        /// <summary>
        /// Set by updateUserInfoAsync and read by the clock shortcut's tap handler.
        /// </summary>
        private bool _isTimbLuoghiLavActive { get; set; }

        async Task updateUserInfoAsync()
        {
            // A null user means there is no session, and nothing on the page is updated.
            var currentUserInfo = _sessionService.GetCurrentUserInfo();
            if (currentUserInfo != null)
            {
                // Any failure while building the menu is caught here, so the shortcut and user
                // labels below are still filled.
                try
                {
                    var services = await Resolver.Resolve<DipService>().GetActiveServiceForDip(currentUserInfo.IdDipWeb);
                    if (services != null && services.Count() > 0)
                    {
                        // The API version decides whether both the act feature and the external
                        // links feature are enabled.
                        var apiVersione = await Resolver.Resolve<UfficioWebProxy>().GetApiVersion();
                        var IsActActive = await Resolver.Resolve<ActService>().CheckActMinimumVersionAsync(apiVersione);

                        var extLinkSrv = Resolver.Resolve<ExternalLinkService>();
                        var extLinkIsActive = await extLinkSrv.CheckExternalLinkMinimumVersionAsync(apiVersione);
                        bool IsExtLinkActive;
                        // The link count is only requested when the minimum version check passes.
                        // A count of 0 also leaves links off.
                        if (extLinkIsActive)
                        {
                            var extLinksCount = await extLinkSrv.GetActiveExternalLinksCountByDipAsync(currentUserInfo.IdDipWeb);
                            IsExtLinkActive = extLinksCount > 0;
                        }
                        else
                            IsExtLinkActive = false;

                        // Replaces the current menu with one built from the active services and
                        // the two feature flags.
                        MenuPageFactory.SetCurrentMenu(new MenuPageFactory().CreateMenu(services, currentUserInfo, IsActActive, IsExtLinkActive));
                        apiVersione = null;
                        extLinkSrv = null;
                    }
                }
                catch (Exception)
                {

                }

                // Runs even if the menu step above failed.
                _isTimbLuoghiLavActive = await _dipservice.IsActiveServiceForDip(currentUserInfo.IdDipWeb, "ITIMBLUOG");
                // The || chain short-circuits, so after the first code found active no further
                // service queries are made.
                BottomImage2.IsVisible = _isTimbLuoghiLavActive
                                        || await _dipservice.IsActiveServiceForDip(currentUserInfo.IdDipWeb, "VTIMB")
                                        || await _dipservice.IsActiveServiceForDip(currentUserInfo.IdDipWeb, "ITIMBAPP")
                                        || await _dipservice.IsActiveServiceForDip(currentUserInfo.IdDipWeb, "ITIMBNFC")
                                        || await _dipservice.IsActiveServiceForDip(currentUserInfo.IdDipWeb, "ITIMBOFF");

                labelNomeValue.Text = currentUserInfo.Nome;
                labelCognomeValue.Text = currentUserInfo.Cognome;
                labelCodiceFiscaleValue.Text = currentUserInfo.CodiceFiscale;
                labelMansioneValue.Text = currentUserInfo.Mansione;

                var DipInfo = await _dipservice.GetDipInfo(currentUserInfo.IdDipWeb);
                // The payroll code is shown only when it has a value greater than 0. Otherwise the
                // label is hidden.
                if ((DipInfo != null) && (DipInfo.IDDipPaghe != null && DipInfo.IDDipPaghe > 0))
                {
                    IDDipPagheLbl.Text = $"{LangRes.Code} {LangRes.Employee}: {DipInfo.IDDipPaghe}";
                }
                else 
                {
                    IDDipPagheLbl.IsVisible = false;
                }

                if (!string.IsNullOrWhiteSpace(currentUserInfo.Foto))
                {
                    // Foto holds the photo as a base64 string.
                    var ImageFotoBase64 = Convert.FromBase64String(currentUserInfo.Foto);
                    // The stream factory wraps the same decoded byte array in a new MemoryStream
                    // each time the image source is read.
                    ImageFoto.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(ImageFotoBase64));
                }
                else
                {
                    // With no photo, a default image is picked from IsMale.
                    var img = (currentUserInfo.IsMale) ? "DipMan256.png" : "DipWoman256.png";
                    ImageFoto.Source = img;
                }
            }
        }

        #endregion

        /// <summary>
        /// Written by updateCastRetDifInfoAsync and read by the LayoutChanged handler in the
        /// constructor.
        /// </summary>
        Double _newWidthFer;
        Double _newWidthPer;
        private async Task updateCastRetDifInfoAsync()
        {
            try
            {
                // All sections are hidden first, so they stay hidden when there is no data or the
                // load fails.
                StackLayoutContenitoreFerie.IsVisible = false;
                StackLayoutContenitorePermessi.IsVisible = false;
                ContDettaglio.IsVisible = false;

                var userInfo = _sessionService.GetCurrentUserInfo();
                var castretdiflistInfo = await _castretdifservice.GetAccumuliGrids(userInfo.IdDipWeb);

                var castretdifList = new List<CastRetDif>();
                foreach (var item in castretdiflistInfo)
                {
                    // A missing HG value becomes 0. A zero total therefore gives an empty bar.
                    var castretdif = new CastRetDif
                    {
                        TipoQta = item.TipoQuantitaValue,
                        TipoRetDif = item.IDTipoAccumulatore,
                        Totale = item.LimiteHG.GetValueOrDefault(),
                        Residuo = item.ResiduoHG.GetValueOrDefault(),
                        Goduto = item.TotaleHG.GetValueOrDefault()
                    };
                    castretdifList.Add(castretdif);
                }
                if (castretdifList.Count() > 0)
                {
                    var Larghezza = 0d;
                    var LarghezzaPerm = 0d;
                    // Only the first entry of type 1 feeds the Ferie section and only the first of
                    // type 2 feeds Permessi. Entries of other types, and later duplicates, are
                    // ignored.
                    var ferieinfo = castretdifList.FirstOrDefault(x => x.TipoRetDif == 1);
                    if (ferieinfo != null)
                    {
                        StackLayoutContenitoreFerie.IsVisible = true;
                        ContDettaglio.IsVisible = true;

                        LabelTitoloFerie.Text = $"Ferie: goduto/residuo ({ferieinfo.TipoQtaString})";
                        LabelResiduoFer.Text = ferieinfo.Residuo.ToString();
                        LabelGodutoFer.Text = ferieinfo.Goduto.ToString();

                        // Width is the total frame width times goduto/totale, computed in decimal.
                        // For example, 250 × 30 / 120 = 62.5. The zero check avoids a decimal
                        // division by zero.
                        if (ferieinfo.Totale == 0)
                            Larghezza = 0;
                        else
                            Larghezza = (double)((decimal)FrameTotaleFer.WidthRequest * ferieinfo.Goduto / ferieinfo.Totale);
                    }

                    var permessiInfo = castretdifList.FirstOrDefault(x => x.TipoRetDif == 2);
                    if (permessiInfo != null)
                    {
                        StackLayoutContenitorePermessi.IsVisible = true;
                        ContDettaglio.IsVisible = true;                        

                        LabelTitoloPermessi.Text = $"Permessi: goduto/residuo ({permessiInfo.TipoQtaString})";
                        LabelResiduoPer.Text = permessiInfo.Residuo.ToString();
                        LabelGodutoPer.Text = permessiInfo.Goduto.ToString();

                        if (permessiInfo.Totale == 0)
                            LarghezzaPerm = 0;
                        else
                            LarghezzaPerm = (double)((decimal)FrameTotalePer.WidthRequest * permessiInfo.Goduto / permessiInfo.Totale);
                    }

                    // The target widths are stored before animating, so a layout pass during the
                    // animation already uses them.
                    _newWidthFer = Larghezza;
                    _newWidthPer = LarghezzaPerm;
                    if (_newWidthFer != 0)
                    {
                        var newBounds = new Rectangle(FrameGodutoFer.X, FrameGodutoFer.Y, _newWidthFer, FrameGodutoFer.HeightRequest);
                        // Animates the filled frame to its new width over 250 ms.
                        await FrameGodutoFer.LayoutTo(newBounds, 250);                                                
                    }

                    if (_newWidthPer != 0)
                    {
                        var newBounds = new Rectangle(FrameGodutoPer.X, FrameGodutoPer.Y, _newWidthPer, FrameGodutoPer.HeightRequest);
                        await FrameGodutoPer.LayoutTo(newBounds, 250);
                    }

                    // Forces a layout pass after the animations. Any such pass goes through the
                    // LayoutChanged handler that reapplies the stored widths.
                    this.ForceLayout();
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console. The sections keep the hidden state set
                // at the start.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Runs the same two refreshes as OnAppearing, in the same order, but without the password
        /// check.
        /// </summary>
        private async void Aggiorna_Clicked(object sender, EventArgs e)
        {
            await updateUserInfoAsync();
            await updateCastRetDifInfoAsync();
        }

        private void Handle_Clicked(object sender, System.EventArgs e)
        {
            RedirectToUfficioWeb();
        }
        
        /// <summary>
        /// Builds base URL + relative page + "?username=…&amp;token=…", with both values
        /// URL-encoded, and opens the result with Device.OpenUri. A new token is requested on every
        /// call.
        /// </summary>
        public async void RedirectToUfficioWeb() 
        {
            // This local shadows the field of the same name.
            var _sessionService = Resolver.Resolve<SessionService>();
            var proxy = Resolver.Resolve<UfficioWebProxy>();
            var _settingsService = Resolver.Resolve<SettingsService>();

            var user = _sessionService.GetCurrentUserInfo();
            var apibaseuri = _settingsService.GetWebApiUrl();

            var token = await proxy.GetAsync<string>("GetWebViewToken");
            apibaseuri = $"{apibaseuri}/{await proxy.GetMobileWebViewAccessPageRelativeUrlAsync()}" +
                             $"?username={System.Web.HttpUtility.UrlEncode(user.Username)}" +
                             $"&token={System.Web.HttpUtility.UrlEncode(token)}";
            Device.OpenUri(new Uri(apibaseuri));
        }
        
        private async void DettagliContatori_Clicked(object sender, EventArgs e)
        {
            // The nested awaits run inside out. First comes the "ACCUMUL" service check, whose
            // result selects the relative counters URL. That URL is then shown in a web view,
            // pushed modally inside a NavigationPage.
            await Navigation.PushModalAsync(new NavigationPage(new ExampleWebView(await _castretdifservice.GetContatoriPageRelativeUrlAsync((await _dipservice.IsActiveServiceForDip(_sessionService.GetCurrentUserInfo().IdDipWeb, "ACCUMUL"))), FlagApiUserPsw: false)));
        }

        /// <summary>
        /// Being async void, it runs independently of OnAppearing, so the alert can appear after
        /// the counters have loaded.
        /// </summary>
        private async void CheckPasswordValidity()
        {
            var userInfo = _sessionService.GetCurrentUserInfo();
            if (userInfo != null)
            {
                var isExpired = await _userService.HasPasswordExpired(userInfo.Username);
                if (isExpired)
                {
                    // DisplayAlert returns true for the accept button, which here is "No", so true
                    // means the user declined to update now.
                    var answeredNo = await DisplayAlert("Password scaduta", "Vuoi aggiornare ora la password?", "No", "Si");
                    if (answeredNo)
                    {
                        // Declining clears the stored user and counter data and notifies listeners
                        // of the removal.
                        _sessionService.ClearUserInfoAndCastRetDifAndNotifyUserInfoDeleted(null);
                    }
                    else
                    {
                        // Accepting opens the web office page, where the password can be updated.
                        RedirectToUfficioWeb();
                    }
                }
            }
        }
    }
}
