// Stand-in for Acr.UserDialogs' platform implementation: logs each dialog through UserDialogs.Log
// and answers it through UserDialogs.ConfirmAnswer / PromptAnswer.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class UserDialogsImpl : IUserDialogs
    {
        /// <summary>
        /// Only writes a log line, and okText is ignored; the returned handle's Dispose does
        /// nothing, where the library's handle dismisses the alert.
        /// </summary>
        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            Write("alert", title, message);
            return Shown.Done;
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            if (cancelToken?.IsCancellationRequested == true)
            {
                return Task.FromCanceled(cancelToken.Value);
            }

            Write("alert", title, message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Answers at once through UserDialogs.ConfirmAnswer instead of waiting for a user, and
        /// disposing the returned handle does not stop the posted callback.
        /// </summary>
        public IDisposable Confirm(ConfirmConfig config)
        {
            var answer = Answer(config);
            // The user answers after the dialog is shown, so the callback runs later, on the
            // caller's context when it has one.
            var context = SynchronizationContext.Current;
            if (context != null)
            {
                context.Post(_ => config.OnAction?.Invoke(answer), null);
            }
            else
            {
                Task.Run(() => config.OnAction?.Invoke(answer));
            }

            return Shown.Done;
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            return cancelToken?.IsCancellationRequested == true
                ? Task.FromCanceled<bool>(cancelToken.Value)
                : Task.FromResult(Answer(config));
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            return ConfirmAsync(new ConfirmConfig
            {
                Message = message,
                Title = title,
                OkText = okText ?? ConfirmConfig.DefaultOkText,
                CancelText = cancelText ?? ConfirmConfig.DefaultCancelText
            }, cancelToken);
        }

        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            if (cancelToken?.IsCancellationRequested == true)
            {
                return Task.FromCanceled<PromptResult>(cancelToken.Value);
            }

            var result = UserDialogs.PromptAnswer(config);
            Write("prompt", config.Title, $"{config.Message} -> {(result.Ok ? result.Value : "(cancelled)")}");
            return Task.FromResult(result);
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            return Toast(new ToastConfig(title) { Duration = dismissTimer ?? ToastConfig.DefaultDuration });
        }

        public IDisposable Toast(ToastConfig config)
        {
            // The duration is ignored here, where the library keeps the toast up for that long.
            Write("toast", null, config.Message);
            return Shown.Done;
        }

        /// <summary>
        /// onCancel and cancelText are ignored, so no cancel choice is offered and onCancel never
        /// runs.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true)
        {
            return new ProgressDialog("loading", title, show);
        }

        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true)
        {
            return new ProgressDialog("progress", title, show);
        }

        private static bool Answer(ConfirmConfig config)
        {
            var answer = UserDialogs.ConfirmAnswer(config);
            Write("confirm", config.Title, $"{config.Message} -> {(answer ? config.OkText : config.CancelText)}");
            return answer;
        }

        internal static void Write(string kind, string title, string message)
        {
            UserDialogs.Log?.Invoke(string.IsNullOrEmpty(title)
                ? $"[dialog] {kind}: {message}"
                : $"[dialog] {kind} \"{title}\": {message}");
        }

        /// <summary>
        /// What Alert, Confirm and Toast return: closing an already answered dialog does nothing.
        /// </summary>
        private class Shown : IDisposable
        {
            public static readonly Shown Done = new Shown();

            public void Dispose()
            {
            }
        }

        private class ProgressDialog : IProgressDialog
        {
            private readonly string _kind;
            private string _title;

            public ProgressDialog(string kind, string title, bool show)
            {
                _kind = kind;
                _title = title;
                if (show)
                {
                    Show();
                }
            }

            public string Title
            {
                get => _title;
                set
                {
                    _title = value;
                    if (IsShowing)
                    {
                        Write(_kind, null, value);
                    }
                }
            }

            /// <summary>
            /// Only stored here: unlike the library, a new percentage is neither shown nor logged.
            /// </summary>
            public int PercentComplete { get; set; }

            public bool IsShowing { get; private set; }

            public void Show()
            {
                IsShowing = true;
                Write(_kind, null, _title);
            }

            public void Hide()
            {
                if (IsShowing)
                {
                    IsShowing = false;
                    Write(_kind, null, "hidden");
                }
            }

            public void Dispose()
            {
                Hide();
            }
        }
    }
}
