/*
 * Creates a route provider bound to one route id and company id.
 */
using Courier.Services.RouteServices.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface IRouteProviderFactory
    {
        IRouteProvider Create(string routeId, string companyId);
    }
}
