using System.Reactive;
using System.Threading;
using EvriNor.Mobile.Core.Models;
using ReactiveUI;

namespace Courier.Services.Auth.Interfaces
{
    /// <summary>
    /// Signs the user out after a confirmation and returns to the login screen.
    /// </summary>
    public interface ILogoutService
    {
        /// <summary>
        /// Asks the user to confirm; true signs out.
        /// </summary>
        Interaction<Alert, bool> LogoutConfirmation { get; }

        ReactiveCommand<Unit, Unit> LogoutCommand { get; }

        /// <summary>
        /// Signs out after a notice the user cannot decline, e.g. when the session expired.
        /// </summary>
        ReactiveCommand<Unit, Unit> ForceLogoutCommand { get; }

        /// <summary>
        /// Cancelled once the user signs out, so work for that user stops.
        /// </summary>
        CancellationToken CancellationToken { get; }
    }
}
