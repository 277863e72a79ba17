using System;

namespace EvriNor.Mobile.Core.Services.Exception.Interfaces
{
    /// <summary>
    /// Turns failures into messages for the user.
    /// </summary>
    public interface IExceptionService
    {
        /// <summary>
        /// The user-facing message of each handled failure; the page shows them.
        /// </summary>
        IObservable<string> ErrorMessages { get; }

        void Handle(System.Exception exception);
    }
}
