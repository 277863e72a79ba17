/*
 * Creates a routes receiver for the given route and company ids.
 */
using Courier.Services.RouteServices.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface IRouteReceiverFactory
    {
        IRoutesReceiver Create(string routeId, string companyId);
    }
}
