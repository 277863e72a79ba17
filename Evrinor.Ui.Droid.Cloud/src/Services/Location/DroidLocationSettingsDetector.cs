using Android.Content;
using Android.Locations;
using Evrinor.Core.Interfaces;

namespace Evrinor.Ui.Droid.Cloud.Services.Location
{
    /// <summary>
    /// Location is on when the GPS or the network provider is enabled; otherwise the driver is
    /// taken to the location settings.
    /// </summary>
    public class DroidLocationSettingsDetector : ILocationSettingsDetector
    {
        private const string LocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public bool IsLocationOn()
        {
            var manager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
            return manager.IsProviderEnabled(LocationManager.GpsProvider) || manager.IsProviderEnabled(LocationManager.NetworkProvider);
        }

        public void TurnOnLocationIfNeeded()
        {
            if (IsLocationOn())
                return;

            var intent = new Intent(LocationSourceSettings);
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }
    }
}
