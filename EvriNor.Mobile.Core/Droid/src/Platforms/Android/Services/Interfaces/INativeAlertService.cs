using System;
using Android.Content;
using EvriNor.Mobile.Core.Models;
using ReactiveUI;

namespace EvriNor.Mobile.Core.Platforms.Android.Services.Interfaces
{
    /// <summary>
    /// Answers a view model's alert interactions with native dialogs shown in the given context.
    /// </summary>
    public interface INativeAlertService
    {
        /// <summary>
        /// Handles the interaction until disposed: each alert is shown and answered true for the
        /// positive button, false for the negative button or a cancel.
        /// </summary>
        IDisposable RegisterAlert(Interaction<Alert, bool> interaction, Context context);

        /// <summary>
        /// Handles the interaction until disposed, answering with the output of the button pressed
        /// (or of cancel).
        /// </summary>
        IDisposable RegisterAlert<TOutput>(Interaction<Alert, TOutput> interaction, Func<TOutput> positive, Func<TOutput> negative, Func<TOutput> cancel, Context context);
    }
}
