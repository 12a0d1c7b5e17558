using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Serilog;
using System;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework
{
    /// <summary>
    /// Base of the app's view models: title, busy flag, signed-in user, modal navigation, the
    /// toolbar button of modal pages, and the common error and download handling.
    /// </summary>
    public class ViewModel : ViewModelBase, IViewModel
    {
        private string _title;
        private bool _isLoadingData;
        private string _toolbarBtnTxt = LangRes.Cancel;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            set { SetProperty(ref _isLoadingData, value); }
        }

        public SessionService SessionService => Resolver.Resolve<SessionService>();

        /// <summary>
        /// Read from the session on every access, because view models can be built before the
        /// sign-in.
        /// </summary>
        public UserInfo User => SessionService.GetCurrentUserInfo();

        public INavigationService Navigation => Resolver.Resolve<INavigationService>();

        public virtual string ToolbarBtnTxt
        {
            get { return _toolbarBtnTxt; }
            set { SetProperty(ref _toolbarBtnTxt, value); }
        }

        public Command ToolbarBtnCmd => new Command(async () => await Navigation.PopModalAsync());

        /// <summary>
        /// Called by BaseView each time its page appears.
        /// </summary>
        public virtual void OnAppearing()
        {
        }

        /// <summary>
        /// Shown by the BaseView on screen.
        /// </summary>
        protected void AlertMessage(string message)
        {
            MessagingCenter.Send(new MvvmDisplayAlertMessage { Message = message }, MvvmDisplayAlertMessage.DisplayAlert);
        }

        /// <summary>
        /// Runs the action with IsLoadingData set; an exception is logged and shown, with
        /// errorMessage when given, otherwise with the exception's own message.
        /// </summary>
        protected async Task RunAndHandleExceptionAsync(Func<Task> action, string errorMessage = null)
        {
            IsLoadingData = true;
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                await LogExceptionAndShowToastAsync(ex, string.IsNullOrEmpty(errorMessage) ? ex.Message : errorMessage);
            }
            finally
            {
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// getFile returns the file name and its bytes; the file is saved on the device and
        /// opened if the user asks to.
        /// </summary>
        protected async Task DownloadFileAsync(Func<Task<Tuple<string, byte[]>>> getFile)
        {
            var file = await getFile();
            if (file?.Item2 == null || file.Item2.Length == 0)
                throw new Exception("Il file scaricato risulta vuoto");

            var platformHelpers = Resolver.Resolve<IPlatformHelpers>();
            string filePath = platformHelpers.SaveImageAndGetFileFullPath(file.Item1, file.Item2);
            if (await Application.Current.MainPage.DisplayAlert("", "File scaricato con successo.\nSi desidera visualizzare il file salvato?", "Visualizza", "No"))
                platformHelpers.ShowSavedFile(filePath);
        }

        protected async Task LogExceptionAndShowToastAsync(Exception ex, string message)
        {
            Log.Error(ex, "{Message}", message);
            await Resolver.Resolve<IDisplayNotifications>().DisplayToastAsync(message);
        }

        protected async Task LogExceptionAndShowAlertAsync(Exception ex, string title)
        {
            Log.Error(ex, "{Title}", title);
            await Resolver.Resolve<IDisplayNotifications>().DisplayAlert(title, ex.Message, "OK");
        }
    }
}
