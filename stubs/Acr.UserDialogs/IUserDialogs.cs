// Stand-in for Acr.UserDialogs' IUserDialogs and IProgressDialog: the dialog members the apps call.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Only these members exist here, whereas the library's interface also has others such as
    /// ActionSheet, Login and the date and time prompts.
    /// </summary>
    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);

        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        /// <summary>
        /// Returns at once; the answer reaches config.OnAction afterwards.
        /// </summary>
        IDisposable Confirm(ConfirmConfig config);

        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);

        IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        IDisposable Toast(ToastConfig config);

        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true);

        IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true);
    }

    /// <summary>
    /// Disposing hides the dialog.
    /// </summary>
    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }

        int PercentComplete { get; set; }

        bool IsShowing { get; }

        void Show();

        void Hide();
    }
}
