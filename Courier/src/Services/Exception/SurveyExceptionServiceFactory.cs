/*
 * Creates a new survey exception service on each call, so every caller gets its own error stream
 * bound to the given logging service.
 */
using EvriNor.Mobile.Core.Services.Interfaces;
using Courier.Services.Exception.Interfaces;

namespace Courier.Services.Exception
{
    public class SurveyExceptionServiceFactory : ISurveyExceptionServiceFactory
    {
        public ISurveyExceptionService Create(ILoggingService logService)
        {
            return new SurveyExceptionService(logService);
        }
    }
}
