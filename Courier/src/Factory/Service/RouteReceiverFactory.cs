/*
 * Creates a new routes receiver for the given route and company ids on every call; instances are
 * not reused between calls.
 */
using Courier.Factory.Service.Interfaces;
using Courier.Services.RouteServices;
using Courier.Services.RouteServices.Interfaces;

namespace Courier.Factory.Service
{
    public class RouteReceiverFactory : IRouteReceiverFactory
    {
        public IRoutesReceiver Create(string routeId, string companyId)
            => new RoutesReceiver(routeId, companyId);
    }
}
