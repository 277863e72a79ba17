using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens the screen that finishes a route.
    /// </summary>
    public class RouteFinishArgs : INavigationArgs
    {
        public RouteFinishArgs(string routeId, string companyId)
        {
            RouteId = routeId;
            CompanyId = companyId;
        }

        public string RouteId { get; }

        public string CompanyId { get; }
    }
}
