using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens the details of a route item; without a stop id the details follow the route's next
    /// open item.
    /// </summary>
    public class RouteItemDetailsArgs : INavigationArgs
    {
        public RouteItemDetailsArgs(string routeId, string companyId, string stopId = null)
        {
            RouteId = routeId;
            CompanyId = companyId;
            StopId = stopId;
        }

        public string RouteId { get; }

        public string CompanyId { get; }

        public string StopId { get; }
    }
}
