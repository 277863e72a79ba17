/*
 * Wraps the MvvmCross location watcher: it starts it with fine accuracy and a 3-metre movement
 * threshold, forwards its fixes and errors through two events, and converts its current location
 * into the app's GeoLocation model. Both events hold a private default handler from construction
 * on, one ignoring fixes and one logging errors, which keeps them non-null when the watcher
 * callbacks invoke them. StopTracking resets them to these defaults, dropping every other
 * subscriber. The last known location comes either synchronously from the watcher or
 * asynchronously from a separate provider.
 */
namespace Evrinor.Core.Services
{
    using QualaDor.Plugins.Logger;
    using MvvmCross;
    using MvvmCross.Exceptions;
    using MvvmCross.Plugin.Location;
    using Evrinor.Core.Interfaces;
    using Evrinor.Core.Interfaces.EvrinorService;
    using Evrinor.Core.Models;
    using System;
    using System.Threading.Tasks;

    public class LocationWatcherWrapper : ILocationWatcherWrapper
    {
        /// <summary>
        /// Passed as the watcher's movement threshold in metres.
        /// </summary>
        private const int SmallestLocationsDistanceMeters = 3;

        private IMvxLocationWatcher locationWatcher;
        private ILastLocationProvider lastLocationProvider;
        private ILogService _logService;

        public LocationWatcherWrapper()
        {
            OnLocation = DefaultLocationHandler;
            OnError = DefaultErrorHandler;
        }

        public event EventHandler<MvxGeoLocation> OnLocation;
        public event EventHandler<MvxLocationError> OnError;

        public IMvxLocationWatcher LocationWatcher
        {
            get
            {
                return locationWatcher ?? (locationWatcher = Mvx.Resolve<IMvxLocationWatcher>());
            }
        }

        public ILastLocationProvider LastLocationProvider
        {
            get
            {
                return lastLocationProvider ?? (lastLocationProvider = Mvx.Resolve<ILastLocationProvider>());
            }
        }

        protected ILogService LogService
        {
            get
            {
                _logService = _logService ?? Mvx.Resolve<ILogService>();
                return _logService;
            }
        }

        public void StartTracking()
        {
            // An already running watcher keeps the options it was started with.
            if (LocationWatcher.Started)
            {
                return;
            }

            var options = new MvxLocationOptions
            {
                Accuracy = MvxLocationAccuracy.Fine,
                MovementThresholdInM = SmallestLocationsDistanceMeters
            };

            // The lambdas read the events at each callback, so handlers added after Start still
            // receive fixes and errors.
            LocationWatcher.Start(
                options,
                location => OnLocation(this, location),
                error => OnError(this, error));
        }

        public void StopTracking()
        {
            if (!LocationWatcher.Started)
            {
                return;
            }

            // Assigning replaces the whole invocation list, detaching every outside subscriber,
            // including LocationService's handler, which LocationService adds again on its next
            // Start.
            OnLocation = DefaultLocationHandler;
            OnError = DefaultErrorHandler;
            LocationWatcher.Stop();
        }

        private void DefaultLocationHandler(object sender, MvxGeoLocation error) { }

        private void DefaultErrorHandler(object sender, MvxLocationError error)
        {
            LogService.ErrorFormat("Seen location error {0}", error.Code);
        }

        /// <summary>
        /// This path asks the last-location provider, not the watcher, so its result can differ
        /// from GetLastKnownLocation.
        /// </summary>
        public Task<GeoLocation> GetLastKnownLocationAsync() => LastLocationProvider.GetLastKnownLocation();

        public GeoLocation GetLastKnownLocation()
        {
            try
            {
                var mvxGeoLocation = LocationWatcher.CurrentLocation;
                // A watcher with no fix yet gives null, which is passed on as null.
                if (mvxGeoLocation is null)
                {
                    return null;
                }

                var time = mvxGeoLocation.Timestamp.DateTime;
                // A default timestamp is replaced by the local DateTime.Now, so callers never see
                // DateTime.MinValue as the fix time.
                return new GeoLocation(mvxGeoLocation.Coordinates.Latitude,
                    mvxGeoLocation.Coordinates.Longitude,
                    time == default ? DateTime.Now : time);
            }
            catch (MvxException)
            {
                // An MvxException from the watcher is treated as no known location.
                return null;
            }
        }
    }
}
