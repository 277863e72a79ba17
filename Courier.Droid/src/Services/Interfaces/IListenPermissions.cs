/*
 * Callback that takes the request code of a granted permission request.
 */
namespace Courier.Droid.Services.Interfaces
{
    public interface IListenPermissions
    {
        void OnPermissionGranted(int requestCode);
    }
}
