using System;

namespace Evbetra.UfficioWeb.MobileApp.BeaconServices
{
    /// <summary>
    /// Beacon scanning of the phone; the host passes its implementation to App.
    /// </summary>
    public interface IAltBeaconService
    {
        event EventHandler<BeaconListChangedArgs> ListChanged;
        event EventHandler DataClearing;

        void InitializeService();

        void StopRanging();

        void StopMonitoring();

        void StopService();
    }
}
