namespace UfficioWebMobileApp.ClientServerShared
{
    /// <summary>
    /// Type of SyncResult.Status; no value is read or set anywhere, so none is declared.
    /// </summary>
    public enum SyncStatus
    {
    }
}
