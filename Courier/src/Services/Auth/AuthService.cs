/*
 * Wraps the Firebase auth service and keeps local user storage in step with it. For each user
 * Firebase emits, Login saves a User holding only that user's name and emits what the save emits.
 * Logout runs the Firebase logout and the storage delete together.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Services.Auth.Interfaces;
using Courier.Storage.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.Services.Auth
{
    public class AuthService : IAuthService
    {
        private readonly IFirebaseAuthService _firebaseAuthService;

        private readonly IUserStorage _userStorage;

        public AuthService(IFirebaseAuthService firebaseAuthService = null,
            IUserStorage userStorage = null)
        {
            _firebaseAuthService = firebaseAuthService ?? Locator.Current.GetService<IFirebaseAuthService>();
            _userStorage = userStorage ?? Locator.Current.GetService<IUserStorage>();
        }

        public IObservable<Unit> Login(string username, string password) =>
            _firebaseAuthService
                .Login(username, password)
                .SelectMany(user =>
                    _userStorage.Save(
                        new Models.User
                        {
                            Name = user.Name,
                        }));

        public IObservable<Unit> Logout() =>
            _firebaseAuthService
                .Logout()
                .ForkJoin(_userStorage.Delete(),
                    (_, __) =>
                    {
                        return Unit.Default;
                    });
    }
}
