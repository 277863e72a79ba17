using EvriNor.Mobile.Core.Services.Exception.Interfaces;

namespace Courier.Services.Exception.Interfaces
{
    /// <summary>
    /// Turns the failures of a password reset into messages.
    /// </summary>
    public interface IPasswordResetExceptionService : IExceptionService
    {
    }
}
