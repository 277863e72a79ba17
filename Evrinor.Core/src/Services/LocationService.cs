/*
 * Starts and stops device location tracking behind a runtime location-permission check, and
 * republishes each location fix as a LocationMessage on the MvvmCross messenger. Start first runs
 * an asynchronous permission check, which may show a rationale alert, the system request and a
 * prompt to open settings. Only when permission is granted does it subscribe to the watcher
 * wrapper, start tracking, ask to switch device location on if needed and, depending on a setting,
 * start location upload. Stop undoes these steps under the same lock. Dependencies are resolved
 * from the MvvmCross container on first use and cached.
 */
namespace Evrinor.Core.Services
{
    using Acr.UserDialogs;
    using QualaDor.Plugins.Logger;
    using MvvmCross;
    using MvvmCross.Localization;
    using MvvmCross.Plugin.Location;
    using MvvmCross.Plugin.Messenger;
    using Plugin.Permissions;
    using Plugin.Permissions.Abstractions;
    using Evrinor.Core.Interfaces;
    using Evrinor.Core.Interfaces.EvrinorService;
    using Evrinor.Core.Models.Mvx.Messages;
    using System;
    using System.Threading.Tasks;

    public class LocationService : ILocationService
    {
        private const string locNotifyPermissionsTitle = "NotifyPermissionsTitle";
        private const string locNotifyPermissionsMessage = "NotifyPermissionsMessage";
        private const string locPermissionsNotGrantedTitle = "PermissionsNotGrantedTitle";
        private const string locPermissionsNotGrantedMessage = "PermissionsNotGrantedMessage";
        private const string locLocationException = "PermissionException";

        /// <summary>
        /// Guards isStarted together with the watcher subscription, so Start's callback and Stop
        /// never interleave their steps.
        /// </summary>
        private readonly object mutex = new object();
        /// <summary>
        /// Guards permissionRequested only; it is not held across the awaits in
        /// CheckAndRequestPermission.
        /// </summary>
        private readonly object permissionMutex = new object();

        /// <summary>
        /// Static, so one instance asking to turn location on marks it as asked for every instance
        /// in the process.
        /// </summary>
        private static volatile bool turnOnLocationQuestionHasBeenAskedThisSession;

        private bool isStarted;

        /// <summary>
        /// Once set, later permission checks that find permission not granted return without
        /// prompting again, for the life of this instance.
        /// </summary>
        private bool permissionRequested;
        private MvxLanguageBinder _textSource;
        private ILocationWatcherWrapper _locationWatcherWrapper;
        private IMvxMessenger _messenger;
        private IUserDialogs _userDialogs;
        private ILogService _logService;
        private IRouteMaintenanceServiceManager _routeMaintenanceServiceManager;
        private IEvrinorSettingsService _settingsService;

        public IMvxLanguageBinder TextSource
        {
            get
            {
                _textSource = _textSource ?? new MvxLanguageBinder("Evrinor", "BaseMapsViewModel");
                return _textSource;
            }
        }

        /// <summary>
        /// Each of these service properties resolves its interface from Mvx on first read and
        /// reuses the stored instance afterwards.
        /// </summary>
        public ILocationWatcherWrapper LocationWatcherWrapper
        {
            get
            {
                _locationWatcherWrapper = _locationWatcherWrapper ?? Mvx.Resolve<ILocationWatcherWrapper>();
                return _locationWatcherWrapper;
            }
        }

        public IMvxMessenger Messenger
        {
            get
            {
                _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
                return _messenger;
            }
        }

        public IUserDialogs UserDialogs
        {
            get
            {
                _userDialogs = _userDialogs ?? Mvx.Resolve<IUserDialogs>();
                return _userDialogs;
            }
        }

        public ILogService LogService
        {
            get
            {
                _logService = _logService ?? Mvx.Resolve<ILogService>();
                return _logService;
            }
        }

        public IRouteMaintenanceServiceManager RouteMaintenanceServiceManager
        {
            get
            {
                _routeMaintenanceServiceManager = _routeMaintenanceServiceManager ?? Mvx.Resolve<IRouteMaintenanceServiceManager>();
                return _routeMaintenanceServiceManager;
            }
        }

        public IEvrinorSettingsService SettingsService
        {
            get
            {
                _settingsService = _settingsService ?? Mvx.Resolve<IEvrinorSettingsService>();
                return _settingsService;
            }
        }

        public Models.GeoLocation LastLocation => LocationWatcherWrapper.GetLastKnownLocation();

        public Task<Models.GeoLocation> GetLastKnownLocationAsync() => LocationWatcherWrapper.GetLastKnownLocationAsync();

        public void Start()
        {
            // The task is not awaited, so Start returns before the permission check ends and
            // tracking begins later, and only if permission turns out granted.
            CheckAndRequestPermission(() =>
            {
                lock (mutex)
                {
                    // A second Start after a successful one does nothing until Stop clears the
                    // flag.
                    if (isStarted)
                    {
                        return;
                    }

                    // Removing before adding keeps at most one copy of this handler attached, so
                    // each fix is published once.
                    LocationWatcherWrapper.OnLocation -= OnLocation;
                    LocationWatcherWrapper.OnLocation += OnLocation;

                    LocationWatcherWrapper.StartTracking();

                    TurnOnTheLocationServiceIfItIsNeeded();

                    if (SettingsService.SendLocationUpdates)
                    {
                        // Upload starts only when the setting is on, while Stop calls StopService
                        // whether or not upload was started.
                        RouteMaintenanceServiceManager.StartLocationUpload();
                    }

                    isStarted = true;
                }
            });
        }

        public void Stop()
        {
            lock (mutex)
            {
                if (!isStarted)
                {
                    return;
                }

                // Upload is stopped before tracking, and the handler is detached before the
                // watcher stops.
                RouteMaintenanceServiceManager.StopService();
                LocationWatcherWrapper.OnLocation -= OnLocation;
                LocationWatcherWrapper.StopTracking();
                isStarted = false;
            }
        }

        private async Task CheckAndRequestPermission(Action taskToExecute)
        {
            try
            {
                // Granted skips all prompts and goes straight to running the action.
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

                if (status != PermissionStatus.Granted)
                {
                    lock (permissionMutex)
                    {
                        if (permissionRequested)
                        {
                            // The system request has already been made once, so a still-missing
                            // permission ends the check here without any dialog.
                            return;
                        }
                    }

                    // The rationale alert is shown only when the platform reports it should be,
                    // and the request waits until the user dismisses it.
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                    {
                        await UserDialogs.AlertAsync(TextSource.GetText(locNotifyPermissionsMessage), TextSource.GetText(locNotifyPermissionsTitle));
                    }

                    // The request returns a status per permission; only the location entry is
                    // read.
                    status = (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location))[Permission.Location];

                    lock (permissionMutex)
                    {
                        permissionRequested = true;
                    }
                }

                if (status == PermissionStatus.Granted)
                {
                    taskToExecute();
                    // Runs after the action, so with an unstarted service the location-on check
                    // can run twice in one call.
                    TurnOnTheLocationServiceIfItIsNeeded();
                }
                else if (status != PermissionStatus.Unknown)
                {
                    // Any definite refusal offers to open the app settings; a confirmed dialog
                    // opens them, a cancelled one does nothing. An Unknown status shows nothing.
                    if (await UserDialogs.ConfirmAsync(TextSource.GetText(locPermissionsNotGrantedMessage), TextSource.GetText(locPermissionsNotGrantedTitle)))
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the checks, requests or dialogs ends up here and is reported as a
                // log entry and a toast instead of propagating.
                LogService.Error("Error retrieving permission for location", ex);
                UserDialogs.Toast(TextSource.GetText(locLocationException));
            }
        }

        private void TurnOnTheLocationServiceIfItIsNeeded()
        {
            var profile = Mvx.Resolve<IEvrinorProfile>();
            // Skips only when the profile does not require location and the question was already
            // asked; if the profile requires it, the check repeats on every call.
            if (!profile.IsLocationServiceRequired && turnOnLocationQuestionHasBeenAskedThisSession) return;

            var locationSettingsDetector = Mvx.Resolve<ILocationSettingsDetector>();
            if (!locationSettingsDetector.IsLocationOn())
            {
                // The flag is set before asking, so one request per session is enough for profiles
                // that do not require location.
                turnOnLocationQuestionHasBeenAskedThisSession = true;
                locationSettingsDetector.TurnOnLocationIfNeeded();
            }
        }

        private void OnLocation(object sender, MvxGeoLocation location)
        {
            // Only latitude, longitude and the timestamp's DateTime part go into the message, with
            // this service as sender.
            var message = new LocationMessage(this, location.Coordinates.Latitude, location.Coordinates.Longitude, location.Timestamp.DateTime);
            Messenger.Publish(message);
        }
    }
}
