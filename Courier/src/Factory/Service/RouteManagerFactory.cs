/*
 * Creates a new route manager for the given route and company ids on every call; nothing is cached
 * or shared between calls.
 */
using Courier.Factory.Service.Interfaces;
using Courier.Services.RouteServices;
using Courier.Services.RouteServices.Interfaces;

namespace Courier.Factory.Service
{
    public class RouteManagerFactory : IRouteManagerFactory
    {
        public IRouteManager Create(string routeId, string companyId)
            => new RouteManager(routeId, companyId);
    }
}
