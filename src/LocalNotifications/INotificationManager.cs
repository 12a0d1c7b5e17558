namespace LocalNotifications
{
    /// <summary>
    /// Local notifications of the phone, registered by the host with DependencyService.
    /// </summary>
    public interface INotificationManager
    {
        void Initialize();
    }
}
