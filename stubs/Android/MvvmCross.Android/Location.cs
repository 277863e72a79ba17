// Stand-in for the Android part of MvvmCross's Location plug-in: while it watches, the watcher takes its
// positions from Android's LocationManager (on this host, the one the host runner's location command
// sets). Loaded after the platform-neutral plug-in, it replaces that one's watcher.
using System;
using Android.App;
using Android.Content;
using Android.Locations;

namespace MvvmCross.Plugin.Location.Platforms.Android
{
    public class MvxAndroidLocationWatcher : MvxLocationWatcher
    {
        private readonly Listener _listener;

        public MvxAndroidLocationWatcher()
        {
            _listener = new Listener(this);
        }

        private static LocationManager LocationManager =>
            (LocationManager) Application.Context.GetSystemService(Context.LocationService);

        public override void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error)
        {
            base.Start(options, success, error);
            LocationManager.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0, _listener);
        }

        public override void Stop()
        {
            LocationManager.RemoveUpdates(_listener);
            base.Stop();
        }

        private sealed class Listener : Java.Lang.Object, ILocationListener
        {
            private readonly MvxAndroidLocationWatcher _watcher;

            public Listener(MvxAndroidLocationWatcher watcher)
            {
                _watcher = watcher;
            }

            public void OnLocationChanged(global::Android.Locations.Location location) => _watcher.ReportLocation(new MvxGeoLocation
            {
                Coordinates = { Latitude = location.Latitude, Longitude = location.Longitude, Heading = location.HasBearing ? location.Bearing : null },
                Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(location.Time)
            });
        }
    }

    [MvxPlugin]
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.LazyConstructAndRegisterSingleton<IMvxLocationWatcher, MvxAndroidLocationWatcher>();
    }
}
