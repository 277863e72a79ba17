/*
 * An Android foreground service that hosts route update polling and courier location upload.
 * Callers send it an action intent. For every action except stop, the service answers by sending
 * itself a compiled start intent that carries the route extras and two flags naming which
 * components should run. Only that second intent starts the route updater and the location sender.
 * Each location fix is paired with the cached route and queued on the sender. When the route
 * updater shuts down, the service stays up only while locations are still being sent, and it posts
 * a notification offering to restart the route update or release the route.
 */
using System;
using System.Globalization;
using Android.Annotation;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using MvvmCross;
using MvvmCross.Localization;
using MvvmCross.Platforms.Android.Core;
using Nito.AsyncEx;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Navigation;
using Evrinor.Ui.Droid.Cloud.Views;

namespace Evrinor.Ui.Droid.Cloud.Services.Location
{
    /// <summary>
    /// Declared with location and data sync foreground service types under a fixed component name.
    /// </summary>
    [Service(Name = "com.qualador.droid.evrinor.DroidForegroundService", ForegroundServiceType = Android.Content.PM.ForegroundService.TypeLocation | Android.Content.PM.ForegroundService.TypeDataSync)]
    public class DroidForegroundService : Android.App.Service
    {
        /// <summary>
        /// Actions and extra keys that callers put on intents; OnStartCommand switches on the
        /// actions. The date code travels as a string and is parsed back to ulong in
        /// StartRouteUpdate.
        /// </summary>
        public const string StartRouteUpdateAction = "com.qualador.droid.evrinor.DroidForegroundService.StartRouteUpdate";
        public const string StartLocationUploadAction = "com.qualador.droid.evrinor.DroidForegroundService.StartLocationUpload";
        public const string ResetRouteUpdateTimerAction = "com.qualador.droid.evrinor.DroidForegroundService.ResetRouteUpdateTimer";
        public const string StopAction = "com.qualador.droid.evrinor.DroidForegroundService.Stop";
        public const string RouteNameExtra = "RouteName";
        public const string RouteCodeExtra = "RouteCode";
        public const string RouteDateCodeExtra = "RouteDateCode";
        /// <summary>
        /// Resolved from the MvvmCross container in OnCreate and null before then.
        /// </summary>
        public ILocationWatcherWrapper LocationWatcherWrapper { get; private set; }
        public IDeliveryService DeliveryService { get; private set; }
        public IEvrinorSettingsService SettingsService { get; private set; }

        /// <summary>
        /// Most of these strings are keys for localized text looked up through TextSource; the
        /// channel ids are used literally.
        /// </summary>
        private const string NotificationStringsType = "Notification";
        private const string ServiceNotificationChannelId = "EvriNorLocationNotification";
        private const string ServiceNotificationChannelName = "ServiceNotificationChannelName";
        private const string ServiceNotificationChannelDescription = "ServiceNotificationChannelDescription";
        /// <summary>
        /// Notification ids and PendingIntent request codes are separate id spaces, so reusing 100
        /// here and below does not mix them.
        /// </summary>
        private const int ServiceNotificationId = 100;
        private const int ShowMainRequestCode = 100;
        private const string ServiceNotificationTitle = "ServiceNotificationTitle";
        private const string ServiceNotificationMessage = "ServiceNotificationMessage";
        private const string GeneralNotificationChannelId = "GeneralNotificationChannel";
        private const string GeneralNotificationChannelName = "GeneralNotificationChannelName";
        private const string GeneralNotificationChannelDescription = "GeneralNotificationChannelDescription";
        private const int RouteUpdateStoppedNotificationId = 200;
        private const int ReleaseRouteRequestCode = 200;
        private const int RestartRouteUpdateRequestCode = 201;
        private const string RouteUpdateStoppedNotificationTitle = "RouteUpdateStoppedNotificationTitle";
        private const string RouteUpdateStoppedNotificationMessage = "RouteUpdateStoppedNotificationMessage";
        private const string RestartRouteUpdateNotificationAction = "RestartRouteUpdateNotification";
        private const string ReleaseRouteNotificationAction = "ReleaseRouteNotification";
        private const int NotificationIcon = Resource.Drawable.notification_icon;

        public IMvxLanguageBinder TextSource { get; private set; }

        /// <summary>
        /// The internal action and flag keys are used only for the intent the service sends to
        /// itself.
        /// </summary>
        private const string CompiledStartAction = "com.qualador.droid.evrinor.CompiledStartAction";
        private const string ShouldRunRouteUpdateExtra = "ShouldStartRouteUpdate";
        private const string ShouldStartLocationUploadExtra = "ShouldStartLocationUpload";
        /// <summary>
        /// Extras of the last route update start, reused so compiled start intents and the restart
        /// notification action carry the route name, code and date code again.
        /// </summary>
        private Bundle routeUpdateExtras;

        public ILocationSender LocationSender { get; private set; }
        public IRouteUpdater RouteUpdater { get; private set; }

        public override void OnCreate()
        {
            SetupDependencies();
        }

        /// <summary>
        /// Returning null means the service can only be started, never bound.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            //stop in case we're already listening
            LocationWatcherWrapper.OnLocation -= OnLocation;
            // Removing each handler before adding it keeps repeated commands from attaching it
            // twice.
            LocationWatcherWrapper.OnLocation += OnLocation;
            RouteUpdater.OnRouteUpdateShutdown -= OnRouteUpdateShutdown;
            RouteUpdater.OnRouteUpdateShutdown += OnRouteUpdateShutdown;
                        
            // Runs for every command, stop included. After StartForegroundService on Android O and
            // later, the service must call StartForeground promptly or the system ends it.
            StartForeground(ServiceNotificationId, CreateServiceNotification());

            switch (intent.Action)
            {
                case StopAction:
                    StopService();
                    break;
                case StartRouteUpdateAction:
                    // Only this branch stores extras directly; the reset branch stores them inside
                    // StartRouteUpdate when that runs.
                    routeUpdateExtras = intent.Extras;
                    SendCompiledStartIntent(intent.Action);
                    break;
                case StartLocationUploadAction:
                    SendCompiledStartIntent(intent.Action);
                    break;
                case ResetRouteUpdateTimerAction:
                    ResetRouteUpdateTimer(intent);
                    SendCompiledStartIntent(intent.Action);
                    break;
                // The only branch that actually starts components; unknown actions do nothing but
                // leave the ongoing notification shown.
                case CompiledStartAction:
                    StartComponents(intent);
                    break;
            }

            // If the process is killed, the system restarts the service and redelivers the last
            // intent.
            return StartCommandResult.RedeliverIntent;
        }

        /// <summary>
        /// StopService runs StopDependencies and then StopSelf, after which this runs it again, so
        /// each step in it is expected to be repeatable.
        /// </summary>
        public override void OnDestroy()
        {
            StopDependencies();
        }

        private void SetupDependencies()
        {
            // The service can be started by the system with no activity alive, so MvvmCross setup
            // must finish before anything is resolved.
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();

            LocationWatcherWrapper = Mvx.IoCProvider.Resolve<ILocationWatcherWrapper>();
            DeliveryService = Mvx.IoCProvider.Resolve<IDeliveryService>();
            SettingsService = Mvx.IoCProvider.Resolve<IEvrinorSettingsService>();
            LocationSender = Mvx.IoCProvider.Resolve<ILocationSender>();
            RouteUpdater = Mvx.IoCProvider.Resolve<IRouteUpdater>();

            // Reads localized text from the "Evrinor" namespace under the "Notification" type.
            TextSource = new MvxLanguageBinder("Evrinor", NotificationStringsType);
        }

        private void OnLocation(object sender, MvvmCross.Plugin.Location.MvxGeoLocation location)
        {
            // Blocks the location callback until the cached route is read. Without a cached route
            // the fix is dropped.
            AsyncContext.Run(async () =>
            {
                SimpleRoute route = await DeliveryService.GetCachedSimpleRoute();
                if (route == null)
                    return;

                LocationSender.AddLocation(new CourierLocation(SettingsService.Username, route.Name, route.Code, route.RouteDateCode,
                    location.Timestamp.DateTime, location.Coordinates.Latitude, location.Coordinates.Longitude, location.Coordinates.Heading));
            });
        }

        private void OnRouteUpdateShutdown(object sender, EventArgs args)
        {
            // With upload active, the compiled intent carries no action, so its route flag is
            // whatever IsRouteUpdateRunning reports. Without upload, the whole service stops.
            if (LocationSender.IsSendingLocations)
                SendCompiledStartIntent();
            else
                StopService();

            // Posted after StopService, which cancels this notice, so the notice stays visible
            // when the service stops.
            NotificationManagerCompat.From(this).Notify(RouteUpdateStoppedNotificationId, CreateRouteUpdateNotification());
        }

        private void ResetRouteUpdateTimer(Intent intent)
        {
            // A running update only restarts its timer and ignores the intent's extras; otherwise
            // the route is started from them.
            if (RouteUpdater.IsRouteUpdateRunning)
                RouteUpdater.ResetShutdownTimer();
            else
                StartRouteUpdate(intent);
        }

        /// <summary>
        /// Components are stopped and their handlers detached before the ongoing notification is
        /// removed (true) and the service stops itself.
        /// </summary>
        private void StopService()
        {
            StopDependencies();
            CancelRouteUpdateNotification();
            this.StopForeground(true);
            this.StopSelf();
        }

        private void SendCompiledStartIntent(string action = null)
        {
            Intent startForeground = new Intent(this, this.GetType());
            startForeground.SetAction(CompiledStartAction);
            
            if(routeUpdateExtras != null)
                startForeground.PutExtras(routeUpdateExtras);

            // Each flag is true if its component already runs or if the action asks for it. For
            // example, StartLocationUploadAction while a route update runs gives route true and
            // upload true, so both keep running.
            bool shouldRunRouteUpdate = RouteUpdater.IsRouteUpdateRunning ||
                StartRouteUpdateAction.Equals(action);
            startForeground.PutExtra(ShouldRunRouteUpdateExtra, shouldRunRouteUpdate);

            bool shouldStartLocationUpload = LocationSender.IsSendingLocations ||
                    StartLocationUploadAction.Equals(action);
            startForeground.PutExtra(ShouldStartLocationUploadExtra, shouldStartLocationUpload);

            // Sent through StartForegroundService on O and later, so OnStartCommand calls
            // StartForeground again for this intent.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                StartForegroundService(startForeground);
            else
                this.StartService(startForeground);
        }

        /// <summary>
        /// Clears the route update stopped notice whenever a route update starts or the service
        /// stops.
        /// </summary>
        private void CancelRouteUpdateNotification()
        {
            NotificationManagerCompat.From(this).Cancel(RouteUpdateStoppedNotificationId);
        }

        private void StartComponents(Intent intent)
        {
            // Missing flags read as false; the route update starts before location upload.
            if (intent.GetBooleanExtra(ShouldRunRouteUpdateExtra, false))
                StartRouteUpdate(intent);

            if (intent.GetBooleanExtra(ShouldStartLocationUploadExtra, false))
                LocationSender.StartSendingLocations();
        }

        private void StartRouteUpdate(Intent intent)
        {
            CancelRouteUpdateNotification();
            routeUpdateExtras = intent.Extras;
            string routeName = intent.GetStringExtra(RouteNameExtra);
            string routeCode = intent.GetStringExtra(RouteCodeExtra);
            // A missing or unparsable date code leaves routeDateCode at 0, for example "abc" gives
            // 0.
            ulong.TryParse(intent.GetStringExtra(RouteDateCodeExtra), out ulong routeDateCode);
            RouteUpdater.StartPollAndSendMessages(routeName, routeCode, routeDateCode);
        }

        private Notification CreateServiceNotification()
        {
            NotificationCompat.Builder builder;
            // Android O and later need a channel, so one is created first with low importance for
            // this persistent, ongoing notice that opens RouteView.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                builder = CreateNotificationBuilder(ServiceNotificationChannelId, ServiceNotificationChannelName,
                    ServiceNotificationChannelDescription, NotificationImportance.Low);
            else
                builder = CreateNotificationBuilder(ServiceNotificationChannelId);

            return builder.SetContentTitle(TextSource.GetText(ServiceNotificationTitle))
                .SetContentText(TextSource.GetText(ServiceNotificationMessage))
                .SetSmallIcon(NotificationIcon)
                .SetContentIntent(BuildIntentToShowMainActivity())
                .SetOngoing(true)
                .SetPriority((int)NotificationPriority.Low)
                .Build();
        }

        private void StopDependencies()
        {
            LocationWatcherWrapper.OnLocation -= OnLocation;
            RouteUpdater.OnRouteUpdateShutdown -= OnRouteUpdateShutdown;
            LocationSender.StopSendingLocations();
            RouteUpdater.StopPollAndSendMessages();
        }

        /// <summary>
        /// Builds a dismissible high-importance notice. Its text is repeated as BigText so a long
        /// message can expand, and its two action labels are upper-cased in the current culture.
        /// Restart re-sends the start route update action to this service, and release opens
        /// RouteView.
        /// </summary>
        private Notification CreateRouteUpdateNotification()
        {
            NotificationCompat.Builder builder;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                builder = CreateNotificationBuilder(GeneralNotificationChannelId, GeneralNotificationChannelName,
                    GeneralNotificationChannelDescription, NotificationImportance.High);
            else
                builder = CreateNotificationBuilder(GeneralNotificationChannelId);

            string text = TextSource.GetText(RouteUpdateStoppedNotificationMessage);

            string restartString = TextSource
                .GetText(RestartRouteUpdateNotificationAction)
                .ToUpper(CultureInfo.CurrentCulture);
            string releaseString = TextSource
                .GetText(ReleaseRouteNotificationAction)
                .ToUpper(CultureInfo.CurrentCulture);

            return builder
                .SetContentTitle(TextSource.GetText(RouteUpdateStoppedNotificationTitle))
                .SetContentText(text)
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(text))
                .SetSmallIcon(NotificationIcon)
                .SetContentIntent(BuildIntentToShowMainActivity())
                .SetPriority((int)NotificationPriority.High)
                .AddAction(0, restartString, BuildIntentToRestartRouteUpdate())
                .AddAction(0, releaseString, BuildIntentToReleaseRoute())
                .Build();
        }

        /// <summary>
        /// TargetApi is only an annotation; callers gate this overload on SdkInt themselves.
        /// </summary>
        [TargetApi(Value = (int)BuildVersionCodes.O)]
        private NotificationCompat.Builder CreateNotificationBuilder(string id, string nameKey, string descriptionKey, NotificationImportance importance)
        {
            CreateNotificationChannel(id, nameKey, descriptionKey, importance);
            return CreateNotificationBuilder(id);
        }

        private NotificationCompat.Builder CreateNotificationBuilder(string id)
        {
            return new NotificationCompat.Builder(this, id);
        }

        [TargetApi(Value = (int)BuildVersionCodes.O)]
        private void CreateNotificationChannel( string id, string nameKey, string descriptionKey, NotificationImportance importance)
        {
            // If the system service is not a NotificationManager, no channel is created, but the
            // builder is still made with the id.
            if (!(GetSystemService(NotificationService) is NotificationManager manager))
                return;

            NotificationChannel channel = new NotificationChannel(id, TextSource.GetText(nameKey), importance)
            {
                Description = TextSource.GetText(descriptionKey)
            };

            manager.CreateNotificationChannel(channel);
        }

        private PendingIntent BuildIntentToShowMainActivity()
        {
            Intent intent = new Intent(this, typeof(RouteView));
            // SingleTop with ClearTop brings an existing RouteView forward instead of stacking
            // another one.
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            return BuildActivityPendingIntent(intent, ShowMainRequestCode);
        }

        private PendingIntent BuildIntentToRestartRouteUpdate()
        {
            Intent intent = new Intent(this, typeof(DroidForegroundService));
            intent.SetAction(StartRouteUpdateAction);
            // This uses the extras stored by the last route update start, when there are any.
            if (routeUpdateExtras != null)
                intent.PutExtras(routeUpdateExtras);

            // On O and later GetForegroundService is used, matching the StartForeground call in
            // OnStartCommand. UpdateCurrent refreshes the stored extras of an existing
            // PendingIntent with this request code.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return PendingIntent.GetService(this, RestartRouteUpdateRequestCode, intent, PendingIntentFlags.UpdateCurrent);
            else
                return PendingIntent.GetForegroundService(this, RestartRouteUpdateRequestCode, intent, PendingIntentFlags.UpdateCurrent);
        }

        private PendingIntent BuildIntentToReleaseRoute()
        {
            Intent intent = new Intent(this, typeof(RouteView));
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            // Its request code differs from the show-main one, so UpdateCurrent does not overwrite
            // one activity PendingIntent's extras with the other's.
            intent.PutExtra("ReleaseRoute", true);
            return BuildActivityPendingIntent(intent, ReleaseRouteRequestCode);
        }

        private PendingIntent BuildActivityPendingIntent(Intent intent, int requestCode)
        {
            var stackBuilder = AndroidX.Core.App.TaskStackBuilder.Create(this.ApplicationContext);
            // Adds RouteView's declared parent activities beneath it, so Back from the opened
            // screen navigates up through them.
            stackBuilder.AddNextIntentWithParentStack(intent);
            return stackBuilder.GetPendingIntent(requestCode, (int)PendingIntentFlags.UpdateCurrent);
        }
    }
}
