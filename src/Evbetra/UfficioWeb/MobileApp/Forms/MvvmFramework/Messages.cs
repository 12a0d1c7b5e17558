namespace Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework
{
    /// <summary>
    /// MessagingCenter payload: a view model asks the page on screen to show an alert.
    /// </summary>
    public class MvvmDisplayAlertMessage
    {
        public const string DisplayAlert = "MvvmDisplayAlertMessage";

        public string Message { get; set; }
    }

    /// <summary>
    /// MessagingCenter signal: a view model asks its modal page to close.
    /// </summary>
    public class MvvmCloseDialog
    {
        public const string CloseDialog = "MvvmCloseDialog";
    }
}
