/*
 * Carries ScanningArgs through a navigation Bundle: the caller id as a string, and the target and
 * scanned lists as string arrays.
 */
using System.Linq;
using Android.OS;
using Courier.Models.Navigation;

namespace Courier.Droid.Services.Navigation
{
    public static class ScanningNavigationExtension
    {
        private const string CallerIdParameter = "caller_id";
        private const string TargetParameter = "target";
        private const string ScannedParameter = "scanned";

        public static ScanningArgs GetScanningArgs(this Bundle bundle)
        {
            var callerId = bundle.GetString(CallerIdParameter);
            // The null-conditional keeps a missing or null array as a null list, while an empty
            // array becomes an empty list, so null and empty stay distinct.
            var targetParameter = bundle.GetStringArray(TargetParameter)?.ToList();
            var scannedParameter = bundle.GetStringArray(ScannedParameter)?.ToList();

            return new ScanningArgs(callerId, targetParameter, scannedParameter);
        }
        
        public static Bundle ToBundle(this ScanningArgs arrivalArgs)
        {
            var bundle = new Bundle();
            bundle.PutString(CallerIdParameter, arrivalArgs.CallerId);
            // A Bundle takes arrays, not lists.
            bundle.PutStringArray(TargetParameter, arrivalArgs.Target?.ToArray());
            bundle.PutStringArray(ScannedParameter, arrivalArgs.Scanned?.ToArray());
            return bundle;
        }
    }
}
