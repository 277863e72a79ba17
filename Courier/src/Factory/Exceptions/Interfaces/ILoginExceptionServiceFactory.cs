using Courier.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Factory.Exceptions.Interfaces
{
    /// <summary>
    /// Builds a new exception service around the given logging service.
    /// </summary>
    public interface ILoginExceptionServiceFactory
    {
        ILoginExceptionService Create(ILoggingService loggingService);
    }
}
