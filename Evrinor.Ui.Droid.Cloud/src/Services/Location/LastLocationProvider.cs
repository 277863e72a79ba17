/*
 * Asks Android's fused location provider for the device's last known fix and turns it into a
 * GeoLocation. It returns null when the provider has no fix yet.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Location;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;

namespace Evrinor.Ui.Droid.Cloud.Services.Location
{
    /// <summary>
    /// The device's last fix from the fused location provider; null while there is none.
    /// </summary>
    public class LastLocationProvider : ILastLocationProvider
    {
        public async Task<GeoLocation> GetLastKnownLocation()
        {
            var location = await LocationServices.GetFusedLocationProviderClient(Android.App.Application.Context).GetLastLocationAsync();
            if (location == null)
                return null;

            // Location.Time counts milliseconds since the Unix epoch, so it becomes a UTC
            // DateTime. The bearing is passed only when the fix has one, because otherwise the
            // reading is 0 and would look like due north.
            return new GeoLocation(location.Latitude, location.Longitude,
                DateTimeOffset.FromUnixTimeMilliseconds(location.Time).UtcDateTime,
                location.HasBearing ? location.Bearing : (double?)null);
        }
    }
}
