/*
 * Builds the app's side menu from a fixed catalogue of entries, each tied to a page type and to
 * the service codes that enable it. GetAllMenuItems creates that catalogue once per factory
 * instance; CreateMenu filters it by the user's services and IsResp flag, and CreatePage
 * instantiates the chosen entry's page type. A static field holds the current user's menu, and
 * CurrentMenu falls back to a Home, Settings and Disconnect menu until SetCurrentMenu is called.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Pages;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Act;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Calendar;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.CertificatiMalattia;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Documenti;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.ExternalLinks;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.GTR;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.RicAut;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Timb;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public class MenuPageFactory
    {
        /// <summary>
        /// Cached catalogue; stays null until GetAllMenuItems runs, and CreatePage(string) reads it
        /// directly.
        /// </summary>
        private List<MainMenuItem> menuItems;

        private List<MainMenuItem> GetAllMenuItems(bool showActLegacyPage=false, bool showExternalLinks = false)
        {

            // The list is built only once, so the two flags take effect only on the first call on
            // an instance; later calls return the cached list unchanged.
            if (menuItems == null)
            {
                // An entry given an array is enabled when the user has any one of its codes.
                var timbratureServiceNames = new[] { "VTIMB", "ITIMBAPP", "ITIMBNFC", "ITIMBOFF" };
                var leaveOfAbsenceServiceNames = new[] { "LEAVEABS", "LEAVEABSVW" };

                this.menuItems = new List<MainMenuItem>()
            {
                new MainMenuItem("Home", "Informazioni generali",typeof(HomePage), Glyphicons.FontGlyphicons.GIhome,""),
                new MainMenuItem("Avvisi", "Comunicazioni aziendali", typeof(AvvisiListaPage), Glyphicons.FontGlyphicons.GImessage_ban, ""),
                new MainMenuItem(LangRes.Documents, LangRes.BusinessDocuments, typeof(DocumentiListPage), Glyphicons.FontGlyphicons.GIarticle, "DOC"),
                new MainMenuItem("Agenda", "Visualizzazione attività settimanali",typeof(CalendarPage), Glyphicons.FontGlyphicons.GIcalendar, "MOBILECAL"),
                new MainMenuItem("Richieste", "Richieste autorizzazione",typeof(RicAutPage), Glyphicons.FontGlyphicons.GIthumbs_up, "RAUTH"),
                new MainMenuItem(LangRes.MedicalCertificates, LangRes.MedicalCertificates, typeof(CertificatiMalattiaListPage), Glyphicons.FontGlyphicons.GIhospital, "CERTMAL"),
                new MainMenuItem("Pratiche","Pratiche di congedo", typeof(LeaveOfAbsenceListPage), Glyphicons.FontGlyphicons.GIarticle, leaveOfAbsenceServiceNames),
                new MainMenuItem("Approvazione","Approvazione richieste di autorizzazione",typeof(ApproveRicAuthPage), Glyphicons.FontGlyphicons.GIpin_flag, "RESPAPPR",true),
                new MainMenuItem("Timbrature","Timbrature giornaliere",typeof(TimbPage), Glyphicons.FontGlyphicons.GItransfer, timbratureServiceNames),
                new MainMenuItem("Timbrature","Timbrature giornaliere",typeof(TimbLuoghiLavPage), Glyphicons.FontGlyphicons.GItransfer, "ITIMBLUOG"),
                new MainMenuItem("Straordinari","Straordinari",typeof(StrPage), Glyphicons.FontGlyphicons.GIhistory, "AUTSTL"),
                new MainMenuItem("Trasferte", "Trasferte", showActLegacyPage ? typeof(ActListPage): typeof(OpenUffWebPageMenuAction), Glyphicons.FontGlyphicons.GIbriefcase,"ACT",false,"dipendente/ActGest_mobile.aspx"),
                new MainMenuItem(LangRes.ShiftsAndServices, LangRes.ScheduledShifts, typeof(GTRPianoServizioGGListPage), Glyphicons.FontGlyphicons.GIbusinessman, "VTR"),
                new MainMenuItem("Cedolini","Visualizza cedolini",typeof(CedoListPage), Glyphicons.FontGlyphicons.GIbook, "CEDO"),
                new MainMenuItem("Mensa","Mensa aziendale",typeof(MensaPage), Glyphicons.FontGlyphicons.GIplate_of_food,"PRENMENSA"),
                new MainMenuItem("Impostazioni","Impostazioni dell'applicazione",typeof(SettingsPage),Glyphicons.FontGlyphicons.GIcogwheel,""),
                new MainMenuItem("Disconnetti","Esci dall'applicazione", typeof(MenuPage), Glyphicons.FontGlyphicons.GIexit,"")
            };

                // Count() - 3 puts the entry ahead of the last three: with 17 entries it goes in
                // at index 14, after Cedolini and before Mensa, Impostazioni and Disconnetti.
                if (showExternalLinks)
                {
                    menuItems.Insert(menuItems.Count() - 3, new MainMenuItem(LangRes.OtherApplications, LangRes.OtherApplicationsLinks, typeof(ExternalLinksPage), Glyphicons.FontGlyphicons.GIshow_thumbnails, ""));
                }


            }

            return menuItems;
        }


        public IEnumerable<MainMenuItem> CreateMenu( IEnumerable<DipServiceDto> services, UfficioWebMobileApp.Forms.UserInfo userinfo, bool showActLegacyPage, bool showExternalLinks)
        {
            // An entry passes when it has no service names or the user has a matching service, and
            // when it is not IsResp or the user's IsResp matches; so IsResp entries appear only to
            // users whose IsResp is true.
            var enabledMenuItems = GetAllMenuItems(showActLegacyPage, showExternalLinks)
                .Where(r => ((r.UffWebServiceNames == null || services.Any(t => r.UffWebServiceNames.Contains(t.IDServices))) && ((r.IsResp == false) || r.IsResp == userinfo.IsResp)) ).ToList();

            // Both timbrature entries share the title "Timbrature"; when the work-place page is
            // enabled the TimbPage entry is dropped so only one shows.
            if(enabledMenuItems.Any(x => x.TargetType == typeof(TimbLuoghiLavPage)))
            {
                var item = enabledMenuItems.FirstOrDefault(x => x.TargetType == typeof(TimbPage));
                if(item!=null)
                    enabledMenuItems.Remove(item);
            }
            return enabledMenuItems;
        }

        public IEnumerable<MainMenuItem> CreateMenuExitOnly()
        {
            // Ignores services and flags, keeping Home, Settings and the Disconnect entry, which
            // targets MenuPage.
            var enabledMenuItems =
                this.GetAllMenuItems()
                .Where(r => r.TargetType == typeof(MenuPage) || r.TargetType == typeof(HomePage) || r.TargetType == typeof(SettingsPage));
            return enabledMenuItems;
        }


        public Page CreatePage(MainMenuItem menuItem)
        {

            // The target type needs a public parameterless constructor for
            // Activator.CreateInstance.
            return (Page)Activator.CreateInstance(menuItem.TargetType);

        }


        public Page CreatePage(string menuName)
        {

            // Matches by Title and takes the first hit, so "Timbrature" finds the TimbPage entry
            // before the work-place one.
            var menuItem = this.menuItems.FirstOrDefault(r => r.Title == menuName);

            return (Page)Activator.CreateInstance(menuItem.TargetType);

        }

        public static Page CreateInitialPage()
        {
            return new HomePage();
        }

        /// <summary>
        /// Shared by all instances; written by SetCurrentMenu and read by CurrentMenu.
        /// </summary>
        private static IEnumerable<MainMenuItem> _userMenu;

        public static IEnumerable<MainMenuItem> CurrentMenu()
        {
            // A fresh factory is built on each call, so the fallback menu always uses the default
            // flags.
            var menuFactory = new MenuPageFactory();
            if (_userMenu == null)
            {
                return menuFactory.CreateMenuExitOnly();
            }
            else
            {
                return _userMenu;
            }
        }

        public static void SetCurrentMenu(IEnumerable<MainMenuItem> menu)
        {
            _userMenu = menu;
        }

    }
}
