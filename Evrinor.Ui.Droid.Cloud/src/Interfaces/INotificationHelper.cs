/*
 * Shows, updates or cancels the navigation notification for a given context.
 */
using System.Threading.Tasks;

namespace Evrinor.Ui.Droid.Cloud.Interfaces
{
    public interface INotificationHelper
    {
        Task ShowOrUpdateNavigationIntent(Android.Content.Context contextToUse);
        void CancelNavigationIntent(Android.Content.Context contextToUse);

    }
}
