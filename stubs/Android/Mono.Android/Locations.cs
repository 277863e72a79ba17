// Stand-in for Android.Locations' LocationManager: this host reports its GPS and network location
// providers as switched on. The position is the one a test provider sets (the host runner's location
// command, as a mock location app does): it is kept as the last known location and reported to the
// listeners of location updates.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        private readonly List<ILocationListener> _listeners = new List<ILocationListener>();
        private Location _lastKnownLocation;

        public bool IsProviderEnabled(string provider) => provider == GpsProvider || provider == NetworkProvider;

        /// <summary>
        /// A listener that already listens keeps listening once.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            lock (_listeners)
            {
                if (!_listeners.Contains(listener))
                {
                    _listeners.Add(listener);
                }
            }
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (_listeners)
            {
                _listeners.Remove(listener);
            }
        }

        public Location GetLastKnownLocation(string provider) => _lastKnownLocation;

        public void SetTestProviderLocation(string provider, Location location)
        {
            List<ILocationListener> listeners;
            lock (_listeners)
            {
                _lastKnownLocation = location;
                listeners = new List<ILocationListener>(_listeners);
            }

            foreach (var listener in listeners)
            {
                listener.OnLocationChanged(location);
            }
        }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
    }
}
