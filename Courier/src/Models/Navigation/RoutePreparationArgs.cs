using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens the preparation screen of a route.
    /// </summary>
    public class RoutePreparationArgs : INavigationArgs
    {
        public RoutePreparationArgs(RouteDescription routeDescription)
        {
            RouteDescription = routeDescription;
        }

        public RouteDescription RouteDescription { get; }
    }
}
