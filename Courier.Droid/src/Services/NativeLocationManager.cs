/*
 * Starts and stops background location tracking and reads the device's last known location. Start
 * and stop send an action intent to LocationForegroundService. If fine-location permission is
 * missing, start asks the current activity for it instead. The result comes back through
 * OnPermissionGranted, which matches the request code and then starts the service. The
 * last-location query runs through the fused location provider, and its result is mapped to the
 * shared DeviceLocation model.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Courier.Droid.Converters.Interfaces;
using Courier.Droid.Services.Interfaces;
using Courier.Services.Location.Interfaces;
using Java.Lang;
using Plugin.CurrentActivity;
using Splat;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

namespace Courier.Droid.Services {
    public class NativeLocationManager : INativeLocationManager, ILastLocationAware, ICanCheckLocationPermission, IListenPermissions {
        /// <summary>
        /// This code is passed to RequestPermissions and checked again in OnPermissionGranted.
        /// Grants for other request codes are ignored.
        /// </summary>
        private const int LocationPermissionRequestCode = 100;
        private readonly ILocationConverter _locationConverter;

        public NativeLocationManager(ILocationConverter locationConverter = null) {
            // If no converter is passed in, one is taken from the Splat service locator, so the
            // converter must be registered there before this constructor runs.
            _locationConverter = locationConverter ?? Locator.Current.GetService<ILocationConverter>();
        }

        /**
         * Cases:
         *
         * 1) Permission is already granted: start tracking.
         * 2) Permission is not granted yet: request it from the current activity, if there is one.
         *      a) User accepts: start tracking
         *      b) User denies/navigates away: ignore
         */
        public void StartTrackingLocations() {
            Context context = Application.Context;
            if (CheckCanAccessLocation(context)) {
                StartLocationService();
            } else {
                Activity currentActivity = CrossCurrentActivity.Current.Activity;
                // With no activity, no permission dialog can be shown, so tracking is not started
                // and nothing is queued for later.
                if (currentActivity == null) return;
                ActivityCompat.RequestPermissions(currentActivity, new[] {
                    Manifest.Permission.AccessFineLocation
                }, LocationPermissionRequestCode);
            }
        }

        private static void StartLocationService() {
            SendLocationServiceIntent("com.evrinor.courier.LocationForegroundService.StartLocationTracking");
        }

        public void StopTrackingLocations() {
            SendLocationServiceIntent("com.evrinor.courier.LocationForegroundService.StopLocationTracking");
        }

        public System.IObservable<Models.DeviceLocation> GetLastKnownLocation() {
            Context context = Application.Context;

            // The fused provider's task becomes a one-value observable. If no location is known
            // yet, the observable emits null rather than ending empty.
            return LocationServices.GetFusedLocationProviderClient(context).GetLastLocationAsync().ToObservable()
                .Select(location => {
                    if (location is null) return null;
                    return _locationConverter.ToDeviceLocation(location);
                })
                .Catch<Models.DeviceLocation, SecurityException>(e => Observable.Return<Models.DeviceLocation>(null))
                .Catch<Models.DeviceLocation, ApiException>(e => Observable.Return<Models.DeviceLocation>(null));
        }

        /**
         * Checks that location can be accessed by checking if the application has permission to do so on Android
         */
        public bool CheckCanAccessLocation(Context context) {
            return ContextCompat.CheckSelfPermission(context, Manifest.Permission.AccessFineLocation)
                == Android.Content.PM.Permission.Granted;
        }

        /**
         * Notify when native android permission is granted so that location tracking can resume
         */
        public void OnPermissionGranted(int requestCode) {
            // Only the code sent by StartTrackingLocations starts the service. This handler does
            // not check the permission again before starting.
            if (requestCode == LocationPermissionRequestCode) {
                StartLocationService();
            }
        }

        private static void SendLocationServiceIntent(string action) {
            Context context = Application.Context;
            // The action string set on the intent tells the service whether to begin or end
            // tracking. Start and stop both go through the same service class.
            Intent locationServiceIntent = new Intent(context, typeof(LocationForegroundService));
            locationServiceIntent.SetAction(action);

            // From API 26 on, a background start of a plain service is refused, so
            // StartForegroundService is used there. StartService is used on older versions.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26) {
                context.StartForegroundService(locationServiceIntent);
            } else {
                context.StartService(locationServiceIntent);
            }
        }
    }
}
