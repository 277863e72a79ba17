using System;
using System.Reactive;

namespace Courier.Services.Auth.Interfaces
{
    public interface IAuthService
    {
        /// <summary>
        /// Signs in and keeps the signed-in user.
        /// </summary>
        IObservable<Unit> Login(string username, string password);

        /// <summary>
        /// Signs out and forgets the user.
        /// </summary>
        IObservable<Unit> Logout();
    }
}
