/*
 * Round-trips CameraArgs through a navigation Bundle, storing only the caller id under one string
 * key; reading a bundle without that key gives CameraArgs with a null caller id.
 */
using Android.OS;
using Courier.Models.Navigation;

namespace Courier.Droid.Services.Navigation
{
    public static class CameraNavigationExtension
    {
        private const string CallerIdParameter = "caller_id";

        public static CameraArgs GetCameraArgs(this Bundle bundle)
        {
            var callerId = bundle.GetString(CallerIdParameter);

            return new CameraArgs(callerId);
        }

        public static Bundle ToBundle(this CameraArgs cameraArgs)
        {
            var bundle = new Bundle();
            bundle.PutString(CallerIdParameter, cameraArgs.CallerId);
            return bundle;
        }
    }
}
