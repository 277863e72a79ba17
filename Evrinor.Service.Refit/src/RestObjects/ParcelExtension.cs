/*
 * Extension data attached to a parcel: a versioned route-detail booking block of qualifier and
 * summary strings.
 */
using Newtonsoft.Json;

namespace Evrinor.Service.Refit.RestObjects
{
    public class ParcelExtension
    {
        public RouteDetailExtension ROUTEDETAIL_BOOKING { get; set; }
    }

    public class RouteDetailExtension
    {
        public string Version { get; set; }
        public System.Collections.Generic.IEnumerable<string> Qualifiers { get; set; }
        public System.Collections.Generic.IEnumerable<string> Summary { get; set; }
    }
}
