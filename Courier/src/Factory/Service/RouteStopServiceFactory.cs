/*
 * Builds a new route stop service on each call. It passes through the exception and logging
 * services the caller supplies instead of resolving them itself.
 */
using Courier.Factory.Service.Interfaces;
using Courier.Services.RouteServices;
using Courier.Services.RouteServices.Interfaces;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Factory.Service
{
    public class RouteStopServiceFactory : IRouteStopServiceFactory
    {
        public IRouteStopService Create(IExceptionService exceptionService, ILoggingService logService)
            => new RouteStopService(exceptionService, logService);
    }
}
