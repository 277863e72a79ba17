/*
 * Creates a PasswordResetExceptionService bound to the logging service passed in by the caller.
 */
using Courier.Factory.Exceptions.Interfaces;
using Courier.Services.Exception;
using Courier.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Factory.Exceptions
{
    public class PasswordResetExceptionServiceFactory : IPasswordResetExceptionServiceFactory
    {
        public IPasswordResetExceptionService Create(ILoggingService loggingService)
        {
            // Returns a new instance per call; nothing is cached.
            return new PasswordResetExceptionService(loggingService);
        }
    }
}
