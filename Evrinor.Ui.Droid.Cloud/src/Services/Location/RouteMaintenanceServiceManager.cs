/*
 * Turns calls from core code into intents for DroidForegroundService. Each intent carries one of
 * the service's action constants, and the route calls add the route name, code and date code as
 * extras. Intents are built and started from whichever activity is on top at the moment of the
 * call. On O and later they go through StartForegroundService, which requires the service to call
 * StartForeground, as its OnStartCommand does for every action. Stopping also sends a start,
 * because the service stops itself when it receives the stop action.
 */
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Platforms.Android;
using Evrinor.Core.Interfaces.EvrinorService;
using Mvx = MvvmCross.Mvx;

namespace Evrinor.Ui.Droid.Cloud.Services.Location
{
    public class RouteMaintenanceServiceManager : IRouteMaintenanceServiceManager
    {
        /// <summary>
        /// Resolved anew on each use, so intents are sent from whichever activity is currently on
        /// top.
        /// </summary>
        private Activity Activity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public void StartRouteUpdate(string routeName, string routeCode, ulong routeDateCode)
        {
            Intent startRouteUpdateIntent = CreateIntent(DroidForegroundService.StartRouteUpdateAction);
            AddRouteExtra(startRouteUpdateIntent, routeName, routeCode, routeDateCode);
            StartForeground(startRouteUpdateIntent);
        }

        public void StartLocationUpload()
        {
            StartForeground(CreateIntent(DroidForegroundService.StartLocationUploadAction));
        }

        public void ResetRouteUpdateTimer(string routeName, string routeCode, ulong routeDateCode)
        {
            Intent resetRouteUpdateTimer = CreateIntent(DroidForegroundService.ResetRouteUpdateTimerAction);
            AddRouteExtra(resetRouteUpdateTimer, routeName, routeCode, routeDateCode);
            StartForeground(resetRouteUpdateTimer);
        }

        public void StopService()
        {
            StartForeground(CreateIntent(DroidForegroundService.StopAction));
        }

        private static void AddRouteExtra(Intent intent, string routeName, string routeCode, ulong routeDateCode)
        {
            intent.PutExtra(DroidForegroundService.RouteNameExtra, routeName);
            intent.PutExtra(DroidForegroundService.RouteCodeExtra, routeCode);
            // Sent as a string because the service reads it with ulong.TryParse; for example 42
            // becomes "42" and is parsed back to 42.
            intent.PutExtra(DroidForegroundService.RouteDateCodeExtra, routeDateCode.ToString());
        }

        private Intent CreateIntent(string action)
        {
            Intent intent = new Intent(Activity, typeof(DroidForegroundService));
            intent.SetAction(action);
            return intent;
        }

        private void StartForeground(Intent intent)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                Activity.StartForegroundService(intent);
            else
                Activity.StartService(intent);
        }
    }
}
