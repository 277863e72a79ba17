using System;

namespace EvriNor.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// The token that proves the signed-in user to the back-end.
    /// </summary>
    public interface IAuthTokenService
    {
        /// <summary>
        /// Emits the signed-in user's token, or null while nobody is signed in.
        /// </summary>
        IObservable<string> GetToken();
    }
}
