using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Factory.Exceptions.Interfaces
{
    /// <summary>
    /// Builds a new exception service around the given logging service.
    /// </summary>
    public interface IExceptionServiceFactory
    {
        IExceptionService Create(ILoggingService loggingService);
    }
}
