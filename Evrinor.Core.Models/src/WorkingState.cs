/*
 * Describes what the user is working on: either one route in progress or a list of available
 * routes. Each single-argument constructor sets one of these and leaves the other null.
 */
namespace Evrinor.Core.Models
{
    using System.Collections.Generic;

    public class WorkingState
    {
        public WorkingState(RouteOverview routeInProgress)
        {
            this.RouteInProgress = routeInProgress;
        }

        public WorkingState(IList<RouteOverview> routesAvailable)
        {
            this.RoutesAvailable = routesAvailable;
        }

        public WorkingState() { }

        public RouteOverview RouteInProgress { get; set; }

        public IList<RouteOverview> RoutesAvailable { get; set; }
    }
}
