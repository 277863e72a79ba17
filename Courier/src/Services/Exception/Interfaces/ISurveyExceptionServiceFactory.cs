/*
 * Factory that builds a survey exception service bound to the supplied logging service.
 */
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Services.Exception.Interfaces
{
    public interface ISurveyExceptionServiceFactory
    {
        ISurveyExceptionService Create(ILoggingService logService);
    }
}
