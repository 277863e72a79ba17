using Android.Content;

namespace Courier.Droid.Services.Interfaces
{
    /// <summary>
    /// Interface for checking if we have the location permissions and prompting user to give them to us.
    /// </summary>
    public interface ICanCheckLocationPermission
    {
        /// <summary>
        /// Checks if the app can access location.
        /// </summary>
        /// <returns>True if the app can access location.</returns>
        bool CheckCanAccessLocation(Context context);
    }
}
