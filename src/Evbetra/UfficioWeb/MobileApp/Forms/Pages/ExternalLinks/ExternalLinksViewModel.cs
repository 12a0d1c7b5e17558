/*
 * Shows a list of external links for the current user and opens a chosen one in a browser. The
 * constructor sets up an empty collection and runs the refresh command. That command asks
 * ExternalLinkService for the active links matching the user's IdDipWeb and swaps in a new
 * collection built from the reply.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection.Emit;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.ExternalLinks
{
    public class ExternalLinksViewModel : ViewModel
    {
        private ExternalLinkService _externalLinkService;
        private ObservableCollection<ExternalLinkModel> _externalLinkObservableList;
        public ExternalLinksViewModel()
        {
            Title = LangRes.OtherApplications;
            _externalLinkService = Resolver.Resolve<ExternalLinkService>();
            ExternalLinkObservableList = new ObservableCollection<ExternalLinkModel>();
            // Starts the first load without awaiting it, so the list stays empty until the service
            // answers.
            RefreshAsyncCmd.Execute(null);
        }

        public ObservableCollection<ExternalLinkModel> ExternalLinkObservableList
        {
            get => _externalLinkObservableList;
            set => SetProperty(ref _externalLinkObservableList, value);
        }

        /// <summary>
        /// Each access builds a new Command. The whole collection is replaced rather than edited,
        /// and SetProperty in the setter tells bindings about the new list.
        /// </summary>
        public Command RefreshAsyncCmd
           => new Command(async () =>
               {
                   await RunAndHandleExceptionAsync(async () =>
                   {
                       var response = await _externalLinkService.GetActiveExternalLinksByDipAsync(User.IdDipWeb);
                       ExternalLinkObservableList = new ObservableCollection<ExternalLinkModel>(response.Select(x => new ExternalLinkModel(
                           x.DisplayText,
                           x.Url,
                           x.Notes,
                            x.Icon)).ToList());

                   }, String.Empty);
               });

        /// <summary>
        /// The URL comes in as the command parameter and opens in the system's preferred browser.
        /// </summary>
        public Command<string> OpenExternalUrlAsyncCmd =>
            new Command<string>(async (url) =>
            {
                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);

            });
    }
}
