/*
 * Creates an ExceptionService for the given logging service and returns it through the
 * IExceptionService interface.
 */
using Courier.Factory.Exceptions.Interfaces;
using Courier.Services.Exception;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Factory.Exceptions
{
    public class ExceptionServiceFactory : IExceptionServiceFactory
    {
        public IExceptionService Create(ILoggingService loggingService)
        {
            // A new instance is built on each call.
            return new ExceptionService(loggingService);
        }
    }
}
