/*
 * Shows alerts as native Android dialogs and turns the user's answer into an observable value.
 * ShowMessage shows one OK dialog on the current activity. RegisterAlert connects a view model
 * interaction to the same dialog code and maps the positive, negative and cancel answers to
 * outputs. Show builds the dialog on the main thread and emits once when a button is pressed or
 * the dialog is cancelled.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Platforms.Android.Services.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Plugin.CurrentActivity;
using ReactiveUI;

namespace EvriNor.Mobile.Core.Platforms.Android.Services
{
    /// <summary>
    /// Shows messages and alerts as native dialogs on the main thread.
    /// </summary>
    public class AlertService : IAlertService, INativeAlertService
    {
        /// <summary>
        /// Every answer maps to Unit, so callers only learn that the message was closed.
        /// </summary>
        public IObservable<Unit> ShowMessage(string message) =>
            Show(new Alert(null, message, "OK"), CrossCurrentActivity.Current.Activity, () => Unit.Default, () => Unit.Default, () => Unit.Default);

        /// <summary>
        /// The positive button answers true; the negative button and a cancel answer false.
        /// </summary>
        public IDisposable RegisterAlert(Interaction<Alert, bool> interaction, Context context) =>
            RegisterAlert(interaction, () => true, () => false, () => false, context);

        /// <summary>
        /// The handler stores the dialog's answer as the interaction output, then completes with
        /// Unit so the interaction can finish.
        /// </summary>
        public IDisposable RegisterAlert<TOutput>(Interaction<Alert, TOutput> interaction, Func<TOutput> positive, Func<TOutput> negative, Func<TOutput> cancel, Context context) =>
            interaction.RegisterHandler(handlerContext =>
                Show(handlerContext.Input, context, positive, negative, cancel)
                    .Do(handlerContext.SetOutput)
                    .Select(_ => Unit.Default));

        /// <summary>
        /// Emits the answer once a button is pressed or the dialog is cancelled.
        /// </summary>
        private static IObservable<TOutput> Show<TOutput>(Alert alert, Context context, Func<TOutput> positive, Func<TOutput> negative, Func<TOutput> cancel) =>
            Observable.Create<TOutput>(observer =>
            {
                void Answer(Func<TOutput> output)
                {
                    // One answer completes the sequence, so a subscriber gets exactly that value.
                    observer.OnNext(output());
                    observer.OnCompleted();
                }

                // A null context falls back to the current activity.
                var builder = new AlertDialog.Builder(context ?? CrossCurrentActivity.Current.Activity)
                    .SetTitle(alert.Title)
                    .SetMessage(alert.Message)
                    .SetCancelable(alert.Cancelable)
                    .SetPositiveButton(alert.PositiveButtonTitle, (sender, args) => Answer(positive));
                // A dialog without a negative button title gets only the positive button.
                if (alert.NegativeButtonTitle != null)
                {
                    builder.SetNegativeButton(alert.NegativeButtonTitle, (sender, args) => Answer(negative));
                }

                var dialog = builder.Create();
                // Cancel covers back presses and outside taps when the alert is cancelable.
                dialog.CancelEvent += (sender, args) => Answer(cancel);
                dialog.Show();
                // Unsubscribing dismisses the dialog. SubscribeOn makes the build and show run on
                // the main thread.
                return dialog.Dismiss;
            }).SubscribeOn(RxApp.MainThreadScheduler);
    }
}
