/*
 * Implements IAltBeaconService with no beacon behavior: every lifecycle method throws
 * NotImplementedException as soon as it is called, and this class never raises either event.
 */
using Evbetra.UfficioWeb.MobileApp.BeaconServices;
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public class AltBeaconServiceFake : IAltBeaconService
    {
        /// <summary>
        /// Declared only to satisfy the interface; nothing here invokes ListChanged or
        /// DataClearing, so subscribers never receive anything from it.
        /// </summary>
        public event EventHandler<BeaconListChangedArgs> ListChanged;
        public event EventHandler DataClearing;

        public void InitializeService()
        {
            throw new NotImplementedException();
        }

        public void StartMonitoring()
        {
            throw new NotImplementedException();
        }

        public void StartRanging()
        {
            throw new NotImplementedException();
        }

        public void StopMonitoring()
        {
            throw new NotImplementedException();
        }

        public void StopRanging()
        {
            throw new NotImplementedException();
        }

        public void StopService()
        {
            throw new NotImplementedException();
        }
    }
}
