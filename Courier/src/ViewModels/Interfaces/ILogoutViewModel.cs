/*
 * Exposes a settable logout service on the view model.
 */
using Courier.Services.Auth.Interfaces;

namespace Courier.ViewModels.Interfaces
{
    public interface ILogoutViewModel
    {
        ILogoutService LogoutService { get; set; }
    }
}
