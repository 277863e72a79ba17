/*
 * Passes a RouteDescription between screens by serialising it to JSON with Newtonsoft and storing
 * the text under one Bundle key, then deserialising it on the other side.
 */
using Android.OS;
using Courier.Models;
using Courier.Models.Navigation;
using Newtonsoft.Json;

namespace Courier.Droid.Services.Navigation
{
    public static class RoutePreparationArgsExtensions
    {
        private const string RouteDescriptionParameter = "route_description";

        public static RoutePreparationArgs GetRoutePreparationArgs(this Bundle bundle)
        {
            var routeDescriptionSerialized = bundle.GetString(RouteDescriptionParameter);
            if (routeDescriptionSerialized != null)
            {
                var routeDescription = JsonConvert.DeserializeObject<RouteDescription>(routeDescriptionSerialized);
                if (routeDescription != null)
                {
                    return new RoutePreparationArgs(routeDescription);
                }
            }

            // This line is reached when the key is absent or the text is the JSON literal null,
            // which is what a null description serialises to; callers then get null args.
            return null;
        }

        public static Bundle ToBundle(this RoutePreparationArgs routePreparationArgs)
        {
            var bundle = new Bundle();
            bundle.PutString(RouteDescriptionParameter, JsonConvert.SerializeObject(routePreparationArgs.RouteDescription));
            return bundle;
        }
    }
}
