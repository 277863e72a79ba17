using System;
using System.Reactive;

namespace EvriNor.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Shows messages to the user on the current screen.
    /// </summary>
    public interface IAlertService
    {
        /// <summary>
        /// Emits once the user has dismissed the message.
        /// </summary>
        IObservable<Unit> ShowMessage(string message);
    }
}
