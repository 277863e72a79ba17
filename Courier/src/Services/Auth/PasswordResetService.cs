/*
 * Forwards password reset requests for a username straight to the Firebase auth service and passes
 * its emissions and errors through unchanged.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Services.Auth.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.Services.Auth
{
    public class PasswordResetService : IPasswordResetService
    {
        private readonly IFirebaseAuthService _firebaseAuthService;

        /// <summary>
        /// Without an injected service, the one registered in the Splat locator is used.
        /// </summary>
        public PasswordResetService(IFirebaseAuthService firebaseAuthService = null)
        {
            _firebaseAuthService = firebaseAuthService ?? Locator.Current.GetService<IFirebaseAuthService>();
        }

        public IObservable<Unit> ResetPassword(string username) =>
            _firebaseAuthService.ResetPassword(username);
    }
}
