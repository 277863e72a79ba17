using Courier.Services.Auth.Interfaces;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;

namespace Courier.Services.Exception.Interfaces
{
    /// <summary>
    /// Turns failures into messages and, once given the logout service, answers an unauthorized request by logging out.
    /// </summary>
    public interface IAuthorizedExceptionService : IExceptionService
    {
        /// <summary>
        /// Hands over the logout service that a refused sign-in forces.
        /// </summary>
        void Init(ILogoutService logoutService);
    }
}
