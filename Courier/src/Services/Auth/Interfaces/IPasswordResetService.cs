using System;
using System.Reactive;

namespace Courier.Services.Auth.Interfaces
{
    public interface IPasswordResetService
    {
        /// <summary>
        /// Sends the account's password reset mail.
        /// </summary>
        IObservable<Unit> ResetPassword(string username);
    }
}
