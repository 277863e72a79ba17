/*
 * Keeps one ongoing notification for the claimed route in step with the cached route. When no
 * route is cached, it cancels the notification. Otherwise it posts the route's name and code under
 * a fixed id, and a tap on it opens RouteView. Both methods use that same id, so a repeated show
 * replaces the notification instead of adding another, and cancel removes whichever one is shown.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Evrinor.Core.Interfaces;
using Evrinor.Ui.Droid.Cloud.Interfaces;
using Evrinor.Ui.Droid.Cloud.Views;
using MvvmCross;

namespace Evrinor.Ui.Droid.Cloud.Services
{
    /// <summary>
    /// The navigation notification names the claimed route and opens the route screen.
    /// </summary>
    public class NotificationHelper : INotificationHelper
    {
        private const int NavigationNotificationId = 300;
        private const string NavigationChannelId = "GeneralNotificationChannel";

        public async Task ShowOrUpdateNavigationIntent(Context contextToUse)
        {
            var route = await Mvx.Resolve<IDeliveryService>().GetCachedSimpleRoute();
            // Without a claimed route there is nothing to navigate.
            if (route == null)
            {
                CancelNavigationIntent(contextToUse);
                return;
            }

            var intent = new Intent(contextToUse, typeof(RouteView));
            // SingleTop with ClearTop brings an existing RouteView to the front and closes the
            // activities above it, instead of stacking a second copy.
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            // SetOngoing keeps the driver from swiping the notification away. UpdateCurrent lets a
            // repeat call refresh the existing pending intent.
            var notification = new NotificationCompat.Builder(contextToUse, NavigationChannelId)
                .SetContentTitle(route.Name)
                .SetContentText(route.Code)
                .SetContentIntent(PendingIntent.GetActivity(contextToUse, NavigationNotificationId, intent, PendingIntentFlags.UpdateCurrent))
                .SetOngoing(true)
                .Build();
            NotificationManagerCompat.From(contextToUse).Notify(NavigationNotificationId, notification);
        }

        public void CancelNavigationIntent(Context contextToUse)
        {
            NotificationManagerCompat.From(contextToUse).Cancel(NavigationNotificationId);
        }
    }
}
