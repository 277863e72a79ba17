/*
 * Opens an external map app on a point from the shared code. Navigate builds a geo URI from the
 * coordinates and the escaped description. StartNavigationIntentForUri sends that URI as a view
 * intent from the current activity.
 */
using Android.App;
using Android.Content;
using Courier.Models;
using Courier.Services.Interfaces;
using Plugin.CurrentActivity;
using System;
using System.Globalization;

namespace Courier.Droid.Services {
    public class MapNavigationService : IMapNavigationService {
        public string Id => "MapNavigationService";
        public string Name => "MapNavigationService";

        public void Navigate(Coordinates coordinates, string description, VehicleType vehicleType) {
            // With coordinates 52.5,13.4 and description "Depot" this gives
            // geo:0,0?q=52.5,13.4(Depot). The description is escaped.
            StartNavigationIntentForUri($"geo:0,0?q={CreateCoordinatesString(coordinates)}({Android.Net.Uri.Encode(description)})");
        }

        private static void StartNavigationIntentForUri(string geoString) {
            // Throws if the app has no current activity, so Navigate must be called while an
            // activity is in front.
            Activity currentActivity = CrossCurrentActivity.Current.Activity;
            if (currentActivity == null) throw new NullReferenceException("Activity is null.");

            Intent intent = new Intent(Intent.ActionView);
            // NewTask and MultipleTask let the map app open as its own task rather than inside
            // this app's back stack.
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.MultipleTask);
            intent.SetData(Android.Net.Uri.Parse(geoString));

            var packageManager = currentActivity.PackageManager;
            // The intent is started only if some installed app can handle geo URIs; otherwise the
            // call does nothing and raises no error.
            if (packageManager != null && intent.ResolveActivity(packageManager) != null) {
                currentActivity.StartActivity(intent);
            }
        }
        
        /// <summary>
        /// Invariant culture keeps the decimal point a dot in every locale, so 52.5 never becomes
        /// "52,5" and the comma stays the only separator between latitude and longitude.
        /// </summary>
        private static string CreateCoordinatesString(Coordinates coordinates)
            => $"{coordinates.Latitude.ToString(CultureInfo.InvariantCulture)}," +
               $"{coordinates.Longitude.ToString(CultureInfo.InvariantCulture)}";
    }
}
