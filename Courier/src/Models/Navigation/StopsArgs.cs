using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens the list of stops of a route.
    /// </summary>
    public class StopsArgs : INavigationArgs
    {
        public StopsArgs(string routeId, string companyId)
        {
            RouteId = routeId;
            CompanyId = companyId;
        }

        public string RouteId { get; }

        public string CompanyId { get; }
    }
}
