/*
 * Runs a foreground location service: a start intent, when location permission is granted,
 * subscribes to fused location updates, and each reported location is converted and handed to a
 * location processor. Any other intent, a null intent or missing permission stops tracking and the
 * service. A persistent low-priority notification is posted at creation and again on each start
 * command, and tapping it brings the app forward. OnCreate must run before OnStartCommand, because
 * it fills in the provider client, the callback and the permission checker that the start path
 * uses.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Android.Annotation;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.OS;
using AndroidX.Core.App;
using Courier.Droid.Converters.Interfaces;
using Courier.Droid.Services.Interfaces;
using Courier.Resources;
using Courier.Services.Location.Interfaces;
using Splat;

namespace Courier.Droid.Services
{
    [Service(Name = "com.evrinor.courier.LocationForegroundService", ForegroundServiceType = global::Android.Content.PM.ForegroundService.TypeLocation)]
    public class LocationForegroundService : Service
    {
        /// <summary>
        /// Only the start action begins tracking; any other action, including the stop one, goes to
        /// StopService.
        /// </summary>
        public const string StartLocationUploadAction = "com.evrinor.courier.LocationForegroundService.StartLocationTracking";
        public const string StopLocationUploadAction = "com.evrinor.courier.LocationForegroundService.StopLocationTracking";

        private const string LocationNotificationChannelId = "com.evrinor.courier.LocationNotification";
        /// <summary>
        /// Both StartForeground calls use this id, so the second one updates the single
        /// notification instead of adding another.
        /// </summary>
        private const int LocationNotificationId = 100;

        private FusedLocationProviderClient _locationProviderClient;
        private CustomLocationCallback _customLocationCallback;
        private ICanCheckLocationPermission _locationPermissionChecker;

        public override void OnCreate()
        {
            StartForeground(LocationNotificationId, CreateLocationNotification());
            // Registration has to come before the locator lookups here and in the callback
            // constructor, or GetService would find no registered services.
            DependencyRegistrator.EnsureDependenciesRegistration();
            _locationProviderClient = LocationServices.GetFusedLocationProviderClient(this);
            _customLocationCallback = new CustomLocationCallback();
            _locationPermissionChecker = Locator.Current.GetService<ICanCheckLocationPermission>();
        }

        public override IBinder OnBind(Intent intent)
        {
            // Returning null means clients cannot bind; the service is driven only by start
            // intents.
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            StartForeground(LocationNotificationId, CreateLocationNotification());
            // A null intent or missing location permission also takes the stop path.
            if (intent?.Action == StartLocationUploadAction && _locationPermissionChecker.CheckCanAccessLocation(this))
            {
                StartLocationTracking();
            }
            else
            {
                StopService();
            }
            // RedeliverIntent makes the system restart a killed service with the last intent, so
            // it resumes with the same action.
            return StartCommandResult.RedeliverIntent;
        }

        public override void OnDestroy()
        {
            // Removing updates here stops callbacks once the service is destroyed by any route.
            StopLocationTracking();
        }

        private void StopService()
        {
            StopLocationTracking();
            // true also removes the notification when leaving the foreground.
            StopForeground(true);
            StopSelf();
        }

        private void StartLocationTracking()
        {
            // Priority 100 is the location API's high-accuracy constant; updates come at the
            // shared interval, and only after the device moves at least 3 metres.
            var locationRequest = LocationRequest.Create().SetPriority(100)
                .SetInterval((long) Constants.LocationUpdateInterval.TotalMilliseconds)
                .SetSmallestDisplacement(3);
            // Callbacks run on the main looper; the returned task is not awaited, and the empty
            // subscription only observes it.
            _locationProviderClient.RequestLocationUpdatesAsync(locationRequest, _customLocationCallback, Looper.MainLooper).ToObservable().Subscribe();
        }

        private void StopLocationTracking()
        {
            // The same callback instance that was registered identifies which updates to remove.
            _locationProviderClient.RemoveLocationUpdatesAsync(_customLocationCallback);
        }

        private Android.App.Notification CreateLocationNotification()
        {
            // Android O and later need a channel for notifications, so a low-importance channel is
            // created first; older versions build with the id alone.
            var builder = Build.VERSION.SdkInt >= BuildVersionCodes.O
                ? CreateNotificationBuilder(LocationNotificationChannelId,
                    AppResources.LocationUpdateNotificationChannelName,
                    AppResources.LocationUpdateNotificationChannelDescription, NotificationImportance.Low)
                : CreateNotificationBuilder(LocationNotificationChannelId);
            // Ongoing keeps the notification from being swiped away while the service runs.
            return builder
                .SetContentTitle(AppResources.LocationUpdateNotificationTitle)
                .SetContentText(AppResources.LocationUpdateNotificationMessage)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetContentIntent(BuildIntentToBringAppToForeground())
                .SetOngoing(true)
                .SetPriority((int) NotificationPriority.Low)
                .Build();
        }

        /// <summary>
        /// Only reached on O or later, as chosen by the version check in
        /// CreateLocationNotification.
        /// </summary>
        [TargetApi(Value = (int) BuildVersionCodes.O)]
        private NotificationCompat.Builder CreateNotificationBuilder(string id, string nameKey, string descriptionKey, NotificationImportance importance)
        {
            CreateNotificationChannel(id, nameKey, descriptionKey, importance);

            return CreateNotificationBuilder(id);
        }

        private NotificationCompat.Builder CreateNotificationBuilder(string id)
        {
            return new NotificationCompat.Builder(this, id);
        }

        [TargetApi(Value = (int) BuildVersionCodes.O)]
        private void CreateNotificationChannel(string id, string channelName, string channelDescription, NotificationImportance importance)
        {
            // If no notification manager is available, no channel is created, and the builder
            // still uses the id.
            if (!(GetSystemService(global::Android.Content.Context.NotificationService) is NotificationManager manager))
                return;
            // Creating a channel whose id already exists does not add a second one, so calling
            // this on every build is fine.
            var channel = new NotificationChannel(id, channelName, importance)
            {
                Description = channelDescription,

            };
            manager.CreateNotificationChannel(channel);
        }

        private PendingIntent BuildIntentToBringAppToForeground()
        {
            // The pending intent never needs its contents changed, so it is created immutable.
            var flags = PendingIntentFlags.Immutable;

            // The package is cleared from the launch intent, and NewTask with ResetTaskIfNeeded
            // brings the app's task to the front.
            var intent = PackageManager?.GetLaunchIntentForPackage(PackageName)?.SetPackage(null)
                .SetFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded);
            return PendingIntent.GetActivity(this, 0, intent, flags);
        }

        /// <summary>
        /// Converts each location in a result batch to the app's device-location form and passes it
        /// to the processor, in delivery order.
        /// </summary>
        private class CustomLocationCallback : LocationCallback
        {
            private readonly ILocationProcessor _locationProcessor;
            private readonly ILocationConverter _locationConverter;

            /// <summary>
            /// Both collaborators can be injected; when null they come from the Splat locator,
            /// which is why registration must happen before construction.
            /// </summary>
            public CustomLocationCallback(ILocationProcessor locationProcessor = null, ILocationConverter locationConverter = null)
            {
                _locationProcessor = locationProcessor ?? Locator.Current.GetService<ILocationProcessor>();
                _locationConverter = locationConverter ?? Locator.Current.GetService<ILocationConverter>();
            }

            public override void OnLocationResult(LocationResult result)
            {
                foreach (var location in result.Locations)
                {
                    _locationProcessor.ProcessLocation(_locationConverter.ToDeviceLocation(location));
                }
            }
        }
    }
}
