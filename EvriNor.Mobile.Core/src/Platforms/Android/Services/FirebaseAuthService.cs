/*
 * Wraps FirebaseAuth's sign-in, sign-out and password-reset calls as observables.
 * FirebaseAuthException failures of Login and ResetPassword are rethrown as
 * InvalidCredentialsException, keeping Firebase's message and the original as inner exception;
 * other failures pass through unchanged. CurrentUserEmail reads the live user each time, so it
 * turns null after a sign-out.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using EvriNor.Mobile.Core.Exceptions;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Services.Interfaces;
using Firebase.Auth;

namespace EvriNor.Mobile.Core.Platforms.Android.Services
{
    /// <summary>
    /// Signs in with the e-mail and password of a Firebase account; the user name is the e-mail.
    /// </summary>
    public class FirebaseAuthService : IFirebaseAuthService
    {
        private readonly FirebaseAuth _firebaseAuth;

        public FirebaseAuthService(FirebaseAuth firebaseAuth = null)
        {
            _firebaseAuth = firebaseAuth ?? FirebaseAuth.Instance;
        }

        public string CurrentUserEmail => _firebaseAuth.CurrentUser?.Email;

        /// <summary>
        /// The user's name is the account's display name.
        /// </summary>
        public IObservable<AuthUser> Login(string username, string password) =>
            Observable.FromAsync(() => _firebaseAuth.SignInWithEmailAndPasswordAsync(username, password))
                .Select(result => new AuthUser(result.User.DisplayName))
                .Catch<AuthUser, FirebaseAuthException>(e =>
                    Observable.Throw<AuthUser>(new InvalidCredentialsException(e.Message, e)));

        /// <summary>
        /// Observable.Start begins SignOut at once on Rx's default scheduler, even before anyone
        /// subscribes, and replays its single Unit to later subscribers.
        /// </summary>
        public IObservable<Unit> Logout() =>
            Observable.Start(() => _firebaseAuth.SignOut());

        /// <summary>
        /// FromAsync starts the request afresh for each subscription, so subscribing twice sends
        /// two mails.
        /// </summary>
        public IObservable<Unit> ResetPassword(string username) =>
            Observable.FromAsync(() => _firebaseAuth.SendPasswordResetEmailAsync(username))
                .Catch<Unit, FirebaseAuthException>(e =>
                    Observable.Throw<Unit>(new InvalidCredentialsException(e.Message, e)));
    }
}
