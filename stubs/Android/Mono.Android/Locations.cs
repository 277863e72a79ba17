// Stand-in for Android.Locations' LocationManager: this host reports its GPS and network location
// providers as switched on (positions themselves come from the location watcher it is given).
namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        public bool IsProviderEnabled(string provider) => provider == GpsProvider || provider == NetworkProvider;
    }
}
