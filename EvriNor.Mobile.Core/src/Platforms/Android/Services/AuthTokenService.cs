/*
 * Wraps the Firebase ID token request of the current user in an observable; with nobody signed in
 * it emits null instead of failing.
 */
using System;
using System.Reactive.Linq;
using EvriNor.Mobile.Core.Services.Interfaces;
using Firebase.Auth;

namespace EvriNor.Mobile.Core.Platforms.Android.Services
{
    /// <summary>
    /// Gives the Firebase ID token of the signed-in user.
    /// </summary>
    public class AuthTokenService : IAuthTokenService
    {
        private readonly FirebaseAuth _firebaseAuth;

        public AuthTokenService(FirebaseAuth firebaseAuth = null)
        {
            _firebaseAuth = firebaseAuth ?? FirebaseAuth.Instance;
        }

        /// <summary>
        /// Defer reads CurrentUser at each subscription, not when GetToken is called; false asks
        /// for the token without forcing a refresh.
        /// </summary>
        public IObservable<string> GetToken() =>
            Observable.Defer(() => _firebaseAuth.CurrentUser is { } user
                ? Observable.FromAsync(() => user.GetIdTokenAsync(false)).Select(result => result.Token)
                : Observable.Return<string>(null));
    }
}
