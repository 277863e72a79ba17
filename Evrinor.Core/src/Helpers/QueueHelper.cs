/*
 * Waits for a route's pending finish-stop tasks in the queue service to drain, showing a
 * cancellable progress dialog meanwhile. SendRemainingTasksForRoute stores the route key in
 * fields, counts matching tasks, starts the queue, then polls the count once a second. Each poll
 * updates the dialog title and percentage until the count reaches zero or cancellation is
 * requested. The route fields and the cancellation source are shared instance state, so a second
 * concurrent call replaces the first call's route and source. CancelSending and the dialog's
 * cancel button both cancel the current source.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using QualaDor.Plugins.Queue;
using MvvmCross;
using MvvmCross.Localization;
using Evrinor.Core.Extensions;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Refit;

namespace Evrinor.Core.Helpers
{
    public class QueueHelper : IQueueHelper
    {
        /// <summary>
        /// Section name under which this class's texts are looked up.
        /// </summary>
        private const string QueueHelperTextType = nameof(QueueHelper);
        private const string locStillBusySendingTitle = "StillBusySendingTitle";
        private const string locStillBusySendingCancelText = "StillBusySendingCancelText";

        private IProgressDialog _stillBusySendingDialog;
        private string _routeName;
        private string _routeCode;
        private ulong _routeDateCode;

        private CancellationTokenSource cts;

        private IQueueService _queueService;
        public IQueueService QueueService =>
            _queueService ?? (_queueService = Mvx.Resolve<IQueueService>());

        private IMvxLanguageBinder _textSource;
        public IMvxLanguageBinder TextSource =>
            _textSource ?? (_textSource = new MvxLanguageBinder("Evrinor", QueueHelperTextType));


        public async Task<bool> SendRemainingTasksForRoute(string routeName, string routeCode, ulong routeDateCode, IUserDialogs dialogService)
        {
            _routeName = routeName;
            _routeCode = routeCode;
            _routeDateCode = routeDateCode;

            // Nothing left for this route returns true without starting the queue or showing a
            // dialog.
            var amount = await GetAmountOfTasks();
            if (amount > 0)
            {
                cts = new CancellationTokenSource();

                QueueService.Start(true, 1, 10);

                // The title format takes the current step and the total; it starts at step 0.
                _stillBusySendingDialog = dialogService.Progress(
                    String.Format(TextSource.GetText(locStillBusySendingTitle), 0, amount),
                    () =>
                    {
                        cts.Cancel();
                    },
                    TextSource.GetText(locStillBusySendingCancelText),
                    true);

                try
                {
                    // The poll loop only checks the token and does not throw on it, so a normal
                    // cancel ends up at the IsCancellationRequested check below.
                    await StillBusySending(amount, cts.Token);
                }
                catch (Exception ex)
                    when (ex is OperationCanceledException)
                {
                    return false;
                }
                finally
                {
                    // Hides the dialog on every exit path; exceptions other than cancellation
                    // still propagate.
                    _stillBusySendingDialog.Hide();
                }

                if (cts.IsCancellationRequested)
                {
                    return false;
                }

            }

            return true;
        }

        public async Task<int> GetAmountOfTasksForRoute(string routeName, string routeCode, ulong routeDateCode)
        {
            var items = await QueueService.GetTasks();

            // Counts only FinishStopQueueTask items whose name, code and route date code all
            // match; other task types are ignored.
            return items.Count(task => (task is FinishStopQueueTask route) &&
                        route.Name == routeName && route.Code == routeCode
                        && route.RouteDateCode == routeDateCode);
        }

        public void CancelSending()
        {
            // No-op before the first send and after a cancel.
            if (cts != null)
            {
                if (!cts.IsCancellationRequested)
                {
                    cts.Cancel();
                }
            }
        }

        private async Task<int> GetAmountOfTasks()
        {
            return await GetAmountOfTasksForRoute(_routeName, _routeCode, _routeDateCode);
        }

        private async Task StillBusySending(int initialAmountOfTasks, CancellationToken token)
        {
            var amount = await GetAmountOfTasks();

            while (amount > 0 && !token.IsCancellationRequested)
            {
                // Example: 4 initial tasks with 3 left gives currentTask 1 and 25 percent, and the
                // title shows step 2 of 4.
                var currentTask = initialAmountOfTasks - amount;
                var percentDone = ((Convert.ToDouble(currentTask)) / Convert.ToDouble(initialAmountOfTasks)) * 100;
                _stillBusySendingDialog.PercentComplete = Convert.ToInt32(percentDone);

                _stillBusySendingDialog.Title = String.Format(TextSource.GetText(locStillBusySendingTitle), currentTask + 1, initialAmountOfTasks);

                // The delay does not take the token, so a cancel is noticed within about a second.
                await Task.Delay(1000);
                amount = await GetAmountOfTasks();
            }
        }
    }
}
