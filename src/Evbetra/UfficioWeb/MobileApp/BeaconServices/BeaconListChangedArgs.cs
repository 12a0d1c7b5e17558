/*
 * Carries a list of SharedBeacon objects as Data. The constructor sets it and it can be replaced
 * later. The list reference is stored as passed, not copied.
 */
using System.Collections.Generic;

namespace Evbetra.UfficioWeb.MobileApp.BeaconServices
{

    public class BeaconListChangedArgs
    {
        public BeaconListChangedArgs(List<SharedBeacon> data)
        {
            Data = data;
        }

        public List<SharedBeacon> Data
        {
            get;
            set;
        }

    }
}
