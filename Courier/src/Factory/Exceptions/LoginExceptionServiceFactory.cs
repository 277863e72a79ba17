/*
 * Creates a LoginExceptionService that uses the logging service passed in by the caller.
 */
using Courier.Factory.Exceptions.Interfaces;
using Courier.Services.Exception;
using Courier.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Factory.Exceptions
{
    public class LoginExceptionServiceFactory : ILoginExceptionServiceFactory
    {
        public ILoginExceptionService Create(ILoggingService loggingService)
        {
            // Returns a new instance per call; nothing is cached.
            return new LoginExceptionService(loggingService);
        }
    }
}
