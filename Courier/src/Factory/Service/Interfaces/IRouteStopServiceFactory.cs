using Courier.Services.RouteServices.Interfaces;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface IRouteStopServiceFactory
    {
        /// <summary>
        /// A stop service that reports its failures to the given services.
        /// </summary>
        IRouteStopService Create(IExceptionService exceptionService, ILoggingService logService);
    }
}
