/*
 * Holds one beacon's Id, Name, integer Major and Minor, and a Distance kept as text. Nothing
 * parses or checks these values.
 */
namespace Evbetra.UfficioWeb.MobileApp.BeaconServices
{


    public class SharedBeacon
    {
        public string Id
        {
            get; set;
        }

        public string Distance
        { get; set; }

        public int Major
        {
            get; set;
        }

        public int Minor
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

    }
}
