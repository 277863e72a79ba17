using System;
using System.Reactive;
using EvriNor.Mobile.Core.Models;

namespace EvriNor.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Signs the user in and out of the Firebase account.
    /// </summary>
    public interface IFirebaseAuthService
    {
        /// <summary>
        /// Null while nobody is signed in.
        /// </summary>
        string CurrentUserEmail { get; }

        /// <summary>
        /// Emits the signed-in user, or fails with an InvalidCredentialsException when the account
        /// refuses the user name or the password.
        /// </summary>
        IObservable<AuthUser> Login(string username, string password);

        IObservable<Unit> Logout();

        /// <summary>
        /// Sends the account's password reset mail; fails with an InvalidCredentialsException for
        /// an unknown user.
        /// </summary>
        IObservable<Unit> ResetPassword(string username);
    }
}
