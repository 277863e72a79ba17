using EvriNor.Mobile.Core.Services.Exception.Interfaces;

namespace Courier.Services.Exception.Interfaces
{
    /// <summary>
    /// Turns the failures of signing in into messages.
    /// </summary>
    public interface ILoginExceptionService : IExceptionService
    {
    }
}
