/*
 * Creates an AuthorizedExceptionService bound to the logging service passed in, so the caller
 * picks the logger at creation time.
 */
using Courier.Factory.Exceptions.Interfaces;
using Courier.Services.Exception;
using Courier.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Factory.Exceptions
{
    public class AuthorizedExceptionServiceFactory : IAuthorizedExceptionServiceFactory
    {
        public IAuthorizedExceptionService Create(ILoggingService loggingService)
        {
            // Returns a new instance on every call.
            return new AuthorizedExceptionService(loggingService);
        }
    }
}
