/*
 * Shows two lists of downloadable PDF documents, one bound to the view model's CedoList and one to
 * its CuList, and saves the row the user picks to device storage. Picking a row checks the
 * storage-write permission, fetches the bytes through RestClientWrapper, saves them through
 * IPlatformHelpers and offers to open the saved file, all inside Downloading so that a failure
 * becomes an alert. The lists load when the page appears, on the first visit to a tab, from the
 * toolbar button and on pull to refresh. Each of these paths goes through refreshItemsCedo or
 * refreshItemsCU, which set the per-tab first-load flags and call the view model. The two tabs are
 * told apart only by comparing the current tab title with PAGE_STRING_ID.
 */
using System;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using UfficioWebMobileApp.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CedoListPage : TabbedPage
    {
        CedoListViewModel _viewModel;
        /// <summary>
        /// Compared with CurrentPage.Title to pick the tab; any tab with another title is treated
        /// as the CU tab.
        /// </summary>
        public const string PAGE_STRING_ID = "Cedolini";
        private IPlatformHelpers _platformHelpers;
        private RestClientWrapper _restClientWrapper;
        /// <summary>
        /// Set to true by refreshItemsCedo and refreshItemsCU. Once a flag is true, switching to
        /// that tab no longer reloads it.
        /// </summary>
        private bool firstCedoLoad = false;
        private bool firstCULoad = false;
        public CedoListPage()
        {
            _viewModel = Resolver.Resolve<CedoListViewModel>();
            _platformHelpers = Resolver.Resolve<IPlatformHelpers>();
            _restClientWrapper = Resolver.Resolve<RestClientWrapper>();
            InitializeComponent();
            Title = PAGE_STRING_ID;
            this.CurrentPageChanged += CedoListPage_CurrentPageChanged;
            // Starts with the download label shown and its activity indicator stopped and hidden.
            setBusyDownloading(false);
            ListViewPrincipaleCedo.IsPullToRefreshEnabled = true;
            ListViewPrincipaleCedo.Refreshing += async (b, c) => await ListViewCedo_RefreshingOnPull();
            ListViewPrincipaleCU.IsPullToRefreshEnabled = true;
            ListViewPrincipaleCU.Refreshing += async (b, c) => await ListViewCU_RefreshingOnPull();
            BindingContext = _viewModel;
            DataTemplate cellTemplate = new DataTemplate(typeof(CedoListViewCell));
            ListViewPrincipaleCedo.ItemTemplate = cellTemplate;
            ListViewPrincipaleCedo.HasUnevenRows = true;
            DataTemplate cellTemplateCU = new DataTemplate(typeof(CuListViewCell));
            ListViewPrincipaleCU.ItemTemplate = cellTemplateCU;
            ListViewPrincipaleCU.HasUnevenRows = true;

            ListViewPrincipaleCedo.SeparatorVisibility = SeparatorVisibility.Default;
            ListViewPrincipaleCedo.SeparatorColor = Color.Gray;

            ListViewPrincipaleCU.SeparatorVisibility = SeparatorVisibility.Default;
            ListViewPrincipaleCU.SeparatorColor = Color.Gray;
            // One-way bindings by property name on _viewModel, which is the BindingContext. A
            // wrong name leaves the list empty instead of raising an error.
            ListViewPrincipaleCedo.SetBinding(ListView.ItemsSourceProperty, "CedoList", BindingMode.OneWay);
            ListViewPrincipaleCU.SetBinding(ListView.ItemsSourceProperty, "CuList", BindingMode.OneWay);

            ListViewPrincipaleCedo.ItemSelected += async (sender, e) => await Downloading(async () =>
            {
                // Clearing SelectedItem below raises ItemSelected again with a null item, and this
                // check ends that second call.
                if (ListViewPrincipaleCedo.SelectedItem == null)
                {
                    return;
                }
                // The permission is requested only when it is not already granted. Any status
                // other than Granted ends the handler without a message.
                var status = await CheckAndRequestStorageWritePermission();
                if (status != PermissionStatus.Granted)
                {
                    return;
                }
                var item = (e.SelectedItem as CedoForView);
                // The selection is cleared before the download so the row is not left highlighted
                // and can be picked again.
                ListViewPrincipaleCedo.SelectedItem = null;
                setBusyDownloading(true);
                // The row's IDDipWeb, Anno, Mese, Type and ProgCed together identify the document
                // to fetch.
                var bytes = await _restClientWrapper.GetCedoDataWithRetry(item.Item.IDDipWeb, item.Item.Anno, item.Item.Mese, item.Item.Type, item.Item.ProgCed);
                if (bytes == null || bytes.Length == 0)
                {
                    // Thrown so that Downloading reports the empty file through its own alert,
                    // which appends this message after its prefix.
                    throw new Exception($" il file allegato risulta vuoto");
                }
                // The file name is the row's Descriz with spaces removed plus ".pdf", so "Gen
                // 2020" becomes "Gen2020.pdf". Rows with the same description map to the same file
                // name.
                var fullFilePath = _platformHelpers.SaveImageAndGetFileFullPath($"{item.Descriz.Replace(" ", string.Empty)}.pdf", bytes);
                // The indicator is stopped before the alert so it does not keep spinning while the
                // user decides.
                setBusyDownloading(false);
                var resp = await DisplayAlert("Evbetra mobile", $"File scaricato con successo!.\nSi desidera visualizare il file salvato? \n\n(per visualizare il file è necessario aver installato una app che gestisca questo tipo di file)", "Visualizza", "No");
                //hack per resolvere problema che non mostra il pdf aperto in un container browser
                await Task.Delay(10);
                if (resp)
                {
                    _platformHelpers.ShowSavedFile(fullFilePath);
                }
            });
            ListViewPrincipaleCU.ItemSelected += async (sender, e) => await Downloading(async () =>
            {
                if (ListViewPrincipaleCU.SelectedItem == null)
                {
                    return;
                }
                var status = await CheckAndRequestStorageWritePermission();
                if (status != PermissionStatus.Granted)
                {
                    return;
                }
                // Same flow as the Cedo handler, but keyed only by IDDipWeb and Anno.
                var item = (e.SelectedItem as CuForView);
                ListViewPrincipaleCU.SelectedItem = null;
                setBusyDownloading(true);
                var bytes = await _restClientWrapper.GetCUDataWithRetry(item.Item.IDDipWeb, item.Item.Anno);
                if (bytes == null || bytes.Length == 0)
                {
                    throw new Exception($" il file allegato risulta vuoto");
                }
                var fullFilePath = _platformHelpers.SaveImageAndGetFileFullPath($"{item.Descriz.Replace(" ", string.Empty)}.pdf", bytes);
                setBusyDownloading(false);
                var resp = await DisplayAlert("Evbetra mobile", $"File scaricato con successo!.\nSi desidera visualizare il file salvato? \n\n(per visualizare il file è necessario aver installato una app che gestisca questo tipo di file)", "Visualizza", "No");
                //hack per resolvere problema che non mostra il pdf aperto in un container browser
                await Task.Delay(10);
                if (resp)
                {
                    _platformHelpers.ShowSavedFile(fullFilePath);
                }
            });

            ToolbarItemRefresh.Clicked += async (sender, e) =>
            {
                // Refreshes whichever tab is showing and displays the full-page indicator.
                if (CurrentPage.Title == PAGE_STRING_ID)
                {
                    await refreshItemsCedo(true);
                }
                else
                {
                    await refreshItemsCU(true);
                }
            };
        }
        /// <summary>
        /// A failed download is told to the user, as on the notice page, instead of ending the app.
        /// </summary>
        private async Task Downloading(Func<Task> download)
        {
            try
            {
                await download();
            }
            catch (Exception ex)
            {
                // The busy state is reset here because the exception may come after
                // setBusyDownloading(true), which would otherwise leave the indicator running.
                setBusyDownloading(false);
                await DisplayAlert("", "Impossibile scaricare l'allegato " + ex.Message, "OK");
            }
        }

        private async void CedoListPage_CurrentPageChanged(object sender, EventArgs e)
        {
            // The container's title follows the title of the selected tab.
            Title = CurrentPage.Title;
            if (CurrentPage.Title == PAGE_STRING_ID)
            {
                // A tab is loaded only on its first visit. Later visits keep the current list
                // until the user refreshes it.
                if (!firstCedoLoad)
                {
                    await refreshItemsCedo(true);
                }
            }
            else
            {
                if (!firstCULoad)
                {
                    await refreshItemsCU(true);
                }
            }
        }
        /// <summary>
        /// Returns the final status, which may be a non-granted value; callers go on only when it
        /// is Granted.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestStorageWritePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }
            return status;
        }


        /// <summary>
        /// Toggles only the Cedo tab's download label and indicator, and is used by both download
        /// handlers and by Downloading on failure.
        /// </summary>
        private void setBusyDownloading(bool isDownloading)
        {
            LabelScaricaAllegatoCedo.IsVisible = !isDownloading;
            ActivityIndicatorDownloadCedo.IsRunning = isDownloading;
            ActivityIndicatorDownloadCedo.IsVisible = isDownloading;
        }

        //caricamento iniziale dati pagina
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Reloads the Cedo list every time the page appears, whatever the value of
            // firstCedoLoad.
            await this.refreshItemsCedo(true);
        }

        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage)this.Parent.Parent).IsPresented = true;
            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
        private async Task ListViewCedo_RefreshingOnPull()
        {
            var listview = ListViewPrincipaleCedo;
            System.Exception error = null;
            try
            {
                // Passes false because the ListView already shows its own pull spinner, so the
                // full-page indicator stays hidden.
                await refreshItemsCedo(false);
            }
            catch (System.Exception ex)
            {
                error = ex;
            }
            finally
            {
                // EndRefresh runs even on failure, so the pull spinner always stops.
                listview.EndRefresh();
            }
            // The alert comes after EndRefresh so the spinner is not left running behind it.
            if (error != null)
            {
                await DisplayAlert("Refresh Error", "Couldn't refresh data (" + error.Message + ")", "OK");
            }
        }
        private async Task ListViewCU_RefreshingOnPull()
        {
            var listview = ListViewPrincipaleCU;
            System.Exception error = null;
            try
            {
                // Mirrors the Cedo pull handler for the CU list.
                await refreshItemsCU(false);
            }
            catch (System.Exception ex)
            {
                error = ex;
            }
            finally
            {
                listview.EndRefresh();
            }
            if (error != null)
            {
                await DisplayAlert("Refresh Error", "Couldn't refresh data (" + error.Message + ")", "OK");
            }
        }
        private async Task refreshItemsCedo(bool showActivityIndicator)
        {
            if (showActivityIndicator)
            {
                ActivityIndicatorCaricamentoInizialeCedo.IsVisible = true;
                ActivityIndicatorCaricamentoInizialeCedo.IsRunning = true;
            }
            try
            {
                // The flag is set before the await, so a load that fails or is still running
                // already counts as the first load, and a tab switch will not start another one.
                firstCedoLoad = true;
                await _viewModel.RefreshRemoteOrLocalDataCedo();
            }
            catch (System.Exception ex)
            {
                // Errors are shown here and not rethrown, so callers, including the pull handlers,
                // see the load complete normally.
                await DisplayAlert("Errore", ex.Message, "OK");
            }
            finally
            {
                // The indicator is hidden in every case, even when showActivityIndicator was false
                // and it was never shown.
                ActivityIndicatorCaricamentoInizialeCedo.IsVisible = false;
                ActivityIndicatorCaricamentoInizialeCedo.IsRunning = false;
            }
        }
        private async Task refreshItemsCU(bool showActivityIndicator)
        {
            if (showActivityIndicator)
            {
                ActivityIndicatorCaricamentoInizialeCU.IsVisible = true;
                ActivityIndicatorCaricamentoInizialeCU.IsRunning = true;
            }
            try
            {
                // Same rule as the Cedo loader: set the flag first, then run the view-model load,
                // and show any error as an alert.
                firstCULoad = true;
                await _viewModel.RefreshRemoteOrLocalDataCU();
            }
            catch (System.Exception ex)
            {
                await DisplayAlert("Errore", ex.Message, "OK");
            }
            finally
            {
                ActivityIndicatorCaricamentoInizialeCU.IsVisible = false;
                ActivityIndicatorCaricamentoInizialeCU.IsRunning = false;
            }
        }
    }

}
