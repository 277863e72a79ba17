// Stand-in for the MvvmCross Location plug-in. The watcher is a plain stand-in for the device:
// it reports the positions it is given (ReportLocation, by the platform's watcher) to the callback
// of the running watch, leaving out a position closer than the movement threshold to the last
// one reported.
using System;
using MvvmCross.Plugin;

namespace MvvmCross.Plugin.Location
{
    public enum MvxLocationAccuracy
    {
        Fine,
        Coarse
    }

    public class MvxLocationOptions
    {
        public MvxLocationAccuracy Accuracy { get; set; }
        public double MovementThresholdInM { get; set; }
    }

    /// <summary>
    /// Holds only latitude, longitude and heading in this stub; the plug-in's class also carries
    /// altitude, accuracy and speed.
    /// </summary>
    public class MvxCoordinates
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>Degrees from north; null when the device gives no heading.</summary>
        public double? Heading { get; set; }
    }

    public class MvxGeoLocation
    {
        public MvxCoordinates Coordinates { get; set; } = new MvxCoordinates();
        public DateTimeOffset Timestamp { get; set; }
    }

    public enum MvxLocationErrorCode
    {
        ServiceUnavailable,
        PermissionDenied,
        PositionUnavailable,
        Timeout
    }

    public class MvxLocationError
    {
        public MvxLocationError(MvxLocationErrorCode code)
        {
            Code = code;
        }

        public MvxLocationErrorCode Code { get; }
    }

    public interface IMvxLocationWatcher
    {
        void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error);
        void Stop();
        bool Started { get; }
        /// <summary>The last position reported, or null before the first.</summary>
        MvxGeoLocation CurrentLocation { get; }
    }

    public class MvxLocationWatcher : IMvxLocationWatcher
    {
        private const double EarthRadiusInM = 6371000;
        private readonly object _lock = new object();
        private MvxLocationOptions _options;
        private Action<MvxGeoLocation> _success;
        private MvxGeoLocation _lastReported;

        public bool Started { get; private set; }

        public MvxGeoLocation CurrentLocation { get; private set; }

        /// <summary>
        /// The error callback is ignored in this stub, so no failure is ever reported; the
        /// MvvmCross watcher keeps it and reports errors, such as a denied permission, through it.
        /// </summary>
        public virtual void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error)
        {
            lock (_lock)
            {
                _options = options ?? new MvxLocationOptions();
                _success = success;
                _lastReported = null;
                Started = true;
            }
        }

        public virtual void Stop()
        {
            lock (_lock)
            {
                Started = false;
                _success = null;
            }
        }

        public void ReportLocation(MvxGeoLocation location)
        {
            Action<MvxGeoLocation> success;
            lock (_lock)
            {
                CurrentLocation = location;
                if (!Started || (_lastReported != null && DistanceInM(_lastReported, location) < _options.MovementThresholdInM))
                    return;
                _lastReported = location;
                success = _success;
            }
            success?.Invoke(location);
        }

        private static double DistanceInM(MvxGeoLocation from, MvxGeoLocation to)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var dLat = Radians(to.Coordinates.Latitude - from.Coordinates.Latitude);
            var dLon = Radians(to.Coordinates.Longitude - from.Coordinates.Longitude);
            var a = Math.Pow(Math.Sin(dLat / 2), 2)
                    + Math.Cos(Radians(from.Coordinates.Latitude)) * Math.Cos(Radians(to.Coordinates.Latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * EarthRadiusInM * Math.Asin(Math.Sqrt(a));
        }
    }

    [MvxPlugin]
    public class MvxLocationPlugin : IMvxPlugin
    {
        public void Load() => Mvx.LazyConstructAndRegisterSingleton<IMvxLocationWatcher, MvxLocationWatcher>();
    }
}
