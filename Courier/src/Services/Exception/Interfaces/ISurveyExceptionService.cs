using EvriNor.Mobile.Core.Services.Exception.Interfaces;

namespace Courier.Services.Exception.Interfaces
{
    /// <summary>
    /// Turns the validation failures of a survey page into messages.
    /// </summary>
    public interface ISurveyExceptionService : IExceptionService
    {
    }
}
