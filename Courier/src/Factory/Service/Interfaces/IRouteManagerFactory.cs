/*
 * Creates a route manager for one route of one company.
 */
using Courier.Services.RouteServices.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface IRouteManagerFactory
    {
        IRouteManager Create(string routeId, string companyId);
    }
}
