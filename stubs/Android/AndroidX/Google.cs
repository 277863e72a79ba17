// Stand-in for Google Material (AppBarLayout, CollapsingToolbarLayout), Google Play Services (maps and
// fused location) and Play Core (app update): the layouts are plain view groups; a map keeps its
// markers and camera and draws nothing; the location provider gives the system's position; the
// app update manager answers with an update info that never offers an update.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : LinearLayout
    {
        private readonly List<IOnOffsetChangedListener> _listeners = new List<IOnOffsetChangedListener>();

        public AppBarLayout(Context context) : this(context, null)
        {
        }

        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Always 0 here, while Material's AppBarLayout works it out from the scroll flags and
        /// heights of its children.
        /// </summary>
        public int TotalScrollRange => 0;

        public float TargetElevation { get; set; }

        /// <summary>
        /// Neither this event nor the listeners added below are ever called here; Material's
        /// AppBarLayout calls them whenever its vertical offset changes.
        /// </summary>
        public event EventHandler<OffsetChangedEventArgs> OffsetChanged;

        public void AddOnOffsetChangedListener(IOnOffsetChangedListener listener) => _listeners.Add(listener);

        public void RemoveOnOffsetChangedListener(IOnOffsetChangedListener listener) => _listeners.Remove(listener);

        public interface IOnOffsetChangedListener : IJavaObject
        {
            void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset);
        }

        public class OffsetChangedEventArgs : EventArgs
        {
            public OffsetChangedEventArgs(AppBarLayout appBarLayout, int verticalOffset)
            {
                AppBarLayout = appBarLayout;
                VerticalOffset = verticalOffset;
            }

            public AppBarLayout AppBarLayout { get; }

            public int VerticalOffset { get; }
        }

        public class Behavior : global::AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.Behavior
        {
            public DragCallback Callback { get; private set; }

            public void SetDragCallback(DragCallback callback) => Callback = callback;

            public abstract class DragCallback : Java.Lang.Object
            {
                public abstract bool CanDrag(Java.Lang.Object appBarLayout);
            }
        }
    }

    public class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context) : this(context, null)
        {
        }

        public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Title { get; set; }

        /// <summary>
        /// This and the three title setters after it do nothing here, unlike Material, which
        /// applies the color or text appearance to the title.
        /// </summary>
        public void SetExpandedTitleColor(int color)
        {
        }

        public void SetCollapsedTitleTextColor(int color)
        {
        }

        public void SetExpandedTitleTextAppearance(int resId)
        {
        }

        public void SetCollapsedTitleTextAppearance(int resId)
        {
        }
    }
}

namespace Android.Gms.Common.Apis
{
    public class ApiException : Java.Lang.Exception
    {
        public ApiException(string message) : base(message)
        {
        }
    }
}

namespace Android.Gms.Location
{
    using global::Android.Locations;

    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) =>
            new FusedLocationProviderClient((LocationManager) context.GetSystemService(Context.LocationService));
    }

    /// <summary>
    /// The position of the system's LocationManager (on this host the one the host runner sets): its
    /// last known location, and each new one to the callbacks on their loopers.
    /// </summary>
    public class FusedLocationProviderClient : Java.Lang.Object
    {
        private readonly LocationManager _locationManager;
        private readonly Dictionary<LocationCallback, Listener> _listeners = new Dictionary<LocationCallback, Listener>();

        internal FusedLocationProviderClient(LocationManager locationManager)
        {
            _locationManager = locationManager;
        }

        /// <summary>
        /// Only the GPS provider's last known location is read, whereas the fused provider also
        /// draws on network and other sources.
        /// </summary>
        public Task<global::Android.Locations.Location> GetLastLocationAsync() =>
            Task.FromResult(_locationManager.GetLastKnownLocation(LocationManager.GpsProvider));

        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
        {
            // A new request for a callback replaces its earlier one.
            RemoveLocationUpdatesAsync(callback);
            var listener = new Listener(callback, looper);
            lock (_listeners)
            {
                _listeners[callback] = listener;
            }

            // The request's priority is never read here; Play Services uses it to weigh accuracy
            // against power.
            _locationManager.RequestLocationUpdates(LocationManager.GpsProvider, request.Interval, request.SmallestDisplacement, listener);
            return Task.CompletedTask;
        }

        public Task RemoveLocationUpdatesAsync(LocationCallback callback)
        {
            lock (_listeners)
            {
                if (_listeners.Remove(callback, out var listener))
                {
                    _locationManager.RemoveUpdates(listener);
                }
            }

            return Task.CompletedTask;
        }

        private sealed class Listener : Java.Lang.Object, ILocationListener
        {
            private readonly LocationCallback _callback;
            private readonly Looper _looper;

            public Listener(LocationCallback callback, Looper looper)
            {
                _callback = callback;
                _looper = looper;
            }

            public void OnLocationChanged(global::Android.Locations.Location location) =>
                new Handler(_looper).Post(() => _callback.OnLocationResult(new LocationResult { Locations = { location } }));
        }
    }

    public class LocationRequest : Java.Lang.Object
    {
        public int Priority { get; private set; }

        public long Interval { get; private set; }

        public float SmallestDisplacement { get; private set; }

        public static LocationRequest Create() => new LocationRequest();

        public LocationRequest SetPriority(int priority)
        {
            Priority = priority;
            return this;
        }

        public LocationRequest SetInterval(long millis)
        {
            Interval = millis;
            return this;
        }

        public LocationRequest SetSmallestDisplacement(float meters)
        {
            SmallestDisplacement = meters;
            return this;
        }
    }

    public abstract class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result)
        {
        }
    }

    public class LocationResult : Java.Lang.Object
    {
        public IList<global::Android.Locations.Location> Locations { get; } = new List<global::Android.Locations.Location>();
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    /// <summary>
    /// A platform map fragment: the map it hands out draws nothing.
    /// </summary>
    public class MapFragment : global::Android.App.Fragment
    {
        /// <summary>
        /// Each call builds a fresh map, whereas Play Services hands every callback of one fragment
        /// the same map instance.
        /// </summary>
        public void GetMapAsync(IOnMapReadyCallback callback) => new Handler(Looper.MainLooper).Post(() => callback.OnMapReady(new GoogleMap()));
    }

    /// <summary>
    /// Keeps its markers and camera; draws nothing.
    /// </summary>
    public class GoogleMap : Java.Lang.Object
    {
        private readonly List<Marker> _markers = new List<Marker>();
        private IOnMarkerClickListener _markerClickListener;

        public UiSettings UiSettings { get; } = new UiSettings();

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2);

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker("m" + _markers.Count, options);
            _markers.Add(marker);
            return marker;
        }

        public void Clear() => _markers.Clear();

        public void MoveCamera(CameraUpdate update) => CameraPosition = update.Apply(CameraPosition);

        /// <summary>
        /// The camera jumps at once and OnFinish runs before this returns; Play Services animates
        /// first and calls OnFinish later on the main thread.
        /// </summary>
        public void AnimateCamera(CameraUpdate update, ICancelableCallback callback)
        {
            MoveCamera(update);
            callback?.OnFinish();
        }

        public void SetOnMarkerClickListener(IOnMarkerClickListener listener) => _markerClickListener = listener;

        public interface IOnMapLoadedCallback : IJavaObject
        {
            void OnMapLoaded();
        }

        public interface ICancelableCallback : IJavaObject
        {
            void OnCancel();

            void OnFinish();
        }

        public interface IOnMarkerClickListener : IJavaObject
        {
            bool OnMarkerClick(Marker marker);
        }
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; } = true;

        public bool CompassEnabled { get; set; } = true;

        public bool MapToolbarEnabled { get; set; } = true;
    }

    public class CameraUpdate : Java.Lang.Object
    {
        private readonly Func<CameraPosition, CameraPosition> _apply;

        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply)
        {
            _apply = apply;
        }

        internal CameraPosition Apply(CameraPosition position) => _apply(position);
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(_ => new CameraPosition(latLng, zoom));

        /// <summary>
        /// Centers on the bounds but keeps the current zoom and ignores padding; Play Services
        /// picks the zoom that fits the bounds inside the padding.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(position => new CameraPosition(bounds.Center, position.Zoom));
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override bool Equals(object obj) => obj is LatLng other && other.Latitude == Latitude && other.Longitude == Longitude;

        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
            Southwest = southwest;
            Northeast = northeast;
        }

        public LatLng Southwest { get; }

        public LatLng Northeast { get; }

        /// <summary>
        /// A plain average, which for bounds crossing the antimeridian lands on the far side of the
        /// globe; Play Services handles that case.
        /// </summary>
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);

        public class Builder : Java.Lang.Object
        {
            private readonly List<LatLng> _points = new List<LatLng>();

            public Builder Include(LatLng point)
            {
                _points.Add(point);
                return this;
            }

            /// <summary>
            /// Throws when no point was included, as on Android.
            /// </summary>
            public LatLngBounds Build()
            {
                if (_points.Count == 0)
                {
                    throw new Java.Lang.IllegalStateException("no included points");
                }

                return new LatLngBounds(
                    new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)),
                    new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
            }
        }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public LatLng Target { get; }

        public float Zoom { get; }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
    }

    public static class BitmapDescriptorFactory
    {
        /// <summary>
        /// The bitmap is ignored here, and Anchor below ignores its values too, while Play Services
        /// uses both to draw the marker.
        /// </summary>
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor();
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public string Title { get; private set; }

        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng position)
        {
            Position = position;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor icon)
        {
            Icon = icon;
            return this;
        }

        public MarkerOptions Anchor(float u, float v) => this;
    }

    public class Marker : Java.Lang.Object
    {
        internal Marker(string id, MarkerOptions options)
        {
            Id = id;
            Position = options.Position;
            Title = options.Title;
        }

        public string Id { get; }

        public LatLng Position { get; }

        public string Title { get; }
    }
}

namespace Xamarin.Google.Android.Play.Core.Tasks
{
    public interface IOnSuccessListener : IJavaObject
    {
        void OnSuccess(Java.Lang.Object result);
    }

    /// <summary>
    /// A task that has already succeeded: each success listener gets the result on the main thread.
    /// </summary>
    public class Task : Java.Lang.Object
    {
        private readonly Java.Lang.Object _result;

        public Task(Java.Lang.Object result) => _result = result;

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            new Handler(Looper.MainLooper).Post(() => listener.OnSuccess(_result));
            return this;
        }
    }
}

namespace Xamarin.Google.Android.Play.Core.AppUpdate
{
    public static class AppUpdateType
    {
        public const int Immediate = 1;
    }

    public class AppUpdateInfo : Java.Lang.Object
    {
        /// <summary>
        /// 1: UPDATE_NOT_AVAILABLE.
        /// </summary>
        public int UpdateAvailability() => 1;

        /// <summary>
        /// Fixed here: no update type is ever allowed and the available version code is 0, while
        /// Play Core reports both from the store.
        /// </summary>
        public bool IsUpdateTypeAllowed(int appUpdateType) => false;

        public int AvailableVersionCode() => 0;
    }

    public interface IAppUpdateManager : IJavaObject
    {
        Xamarin.Google.Android.Play.Core.Tasks.Task AppUpdateInfo { get; }

        bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, global::Android.App.Activity activity, int requestCode);
    }

    /// <summary>
    /// The app is not installed from a store here, so no update is offered or started.
    /// </summary>
    public static class AppUpdateManagerFactory
    {
        public static IAppUpdateManager Create(Context context) => new AppUpdateManager();

        private sealed class AppUpdateManager : Java.Lang.Object, IAppUpdateManager
        {
            public Xamarin.Google.Android.Play.Core.Tasks.Task AppUpdateInfo =>
                new Xamarin.Google.Android.Play.Core.Tasks.Task(new AppUpdateInfo());

            public bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, global::Android.App.Activity activity, int requestCode) => false;
        }
    }
}
