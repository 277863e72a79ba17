/*
 * Creates a new route provider for the given route and company ids on every call, with no caching
 * or shared instance.
 */
using Courier.Factory.Service.Interfaces;
using Courier.Services.RouteServices;
using Courier.Services.RouteServices.Interfaces;

namespace Courier.Factory.Service
{
    public class RouteProviderFactory : IRouteProviderFactory
    {
        public IRouteProvider Create(string routeId, string companyId)
            => new RouteProvider(routeId, companyId);
    }
}
