/*
 * Runs one background polling loop per started route that asks the delivery service for the latest
 * route status and sends update messages, sleeping between rounds. Start and stop share a lock and
 * the cancellation source, whose presence marks the loop as running. Recalculation messages change
 * the sleep interval, and a regained connection or a shorter interval wakes the loop early. Once
 * the shutdown deadline passes, the loop stops itself and raises OnRouteUpdateShutdown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Mvx.Messages;
using QualaDor.Plugins.Logger;

namespace Evrinor.Service.Refit.Services
{
    public class RouteUpdater : IRouteUpdater
    {
        private readonly ILogService _logService = Mvx.Resolve<ILogService>();
        private readonly IEvrinorProfile _profileService = Mvx.Resolve<IEvrinorProfile>();
        private readonly IDeliveryService _deliveryService = Mvx.Resolve<IDeliveryService>();
        private readonly IMvxMessenger _messengerService = Mvx.Resolve<IMvxMessenger>();

        /// <summary>
        /// Set to cut the loop's current wait short; being auto-reset, it releases a single wait
        /// and then returns to unsignalled.
        /// </summary>
        private readonly AutoResetEvent _pollRouteUpdatesResetEvent = new AutoResetEvent(false);
        private readonly object mutex = new object();

        /// <summary>
        /// Non-null exactly while a loop is started; StopPollAndSendMessages sets it back to null
        /// under the lock.
        /// </summary>
        private volatile CancellationTokenSource _cancellationTokenSource = null;

        private MvxSubscriptionToken _recalculateMessageToken = null;

        private TimeSpan _sleepTime;

        private DateTimeOffset _shutdownTimeUtc;

        /// <summary>
        /// Id of the task running the polling loop, passed along with every status request.
        /// </summary>
        private int? _updateTaskId;

        public event EventHandler OnRouteUpdateShutdown = (s, e) => { };

        public bool IsRouteUpdateRunning
        {
            get
            {
                lock (mutex)
                {
                    return _cancellationTokenSource != null;
                }
            }
        }

        public void StartPollAndSendMessages(string name, string code, ulong routeDateCode)
        {
            lock (mutex)
            {
                // A second start while a loop exists is ignored, even for a different route.
                if (_cancellationTokenSource != null)
                {
                    _logService.Info(
                        "Somebody already started the polling thread or the existing thread was still alive.");
                    return;
                }

                _cancellationTokenSource = new CancellationTokenSource();

                _recalculateMessageToken =
                    _messengerService.Subscribe<RecalculateMessage>(OnRecalculateMessage);

                _sleepTime = _profileService.RoutePollingInterval;
                // Each start gets a fresh deadline of now plus the profile's shutdown threshold.
                ResetShutdownTimer();

                var token = _cancellationTokenSource.Token;
                _updateTaskId = Task.Run(() => PollRouteUpdatesAndSendMessages(name, code, routeDateCode, token), token).Id;
                
                // Removing before adding keeps a single handler attached even when start runs
                // again after a stop.
                CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
                CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
            }
        }

        public void StopPollAndSendMessages()
        {
            lock (mutex)
            {
                // Cancelling ends the loop's current wait at once and makes it exit at its next
                // cancellation check.
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource = null;

                _recalculateMessageToken?.Dispose();
                _recalculateMessageToken = null;

                CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
            }
        }

        public void ResetShutdownTimer()
        {
            // Calling this while the loop runs pushes the automatic shutdown further out.
            _shutdownTimeUtc = DateTimeOffset.UtcNow.Add(_profileService.RouteUpdateShutdownThreshold);
        }

        private void SetPollRouteUpdatesSleepTime(TimeSpan sleepTime)
        {
            // For example, going from 30 seconds to 5 seconds wakes the loop now, so the next
            // round runs immediately and later waits use 5 seconds; a longer interval only applies
            // after the current wait ends.
            if (sleepTime < _sleepTime)
            {
                ForcePollRouteUpdatesToRunImmediatly();
            }

            _sleepTime = sleepTime;
        }

        private void OnRecalculateMessage(RecalculateMessage recalculateMessage)
        {
            switch (recalculateMessage.State)
            {
                case RecalculationState.NeedsRecalculation:
                case RecalculationState.Started:
                    // NeedsRecalculation and Started both switch to the faster recalculation interval; states not
                    // listed leave the interval as it is.
                    SetPollRouteUpdatesSleepTime(_profileService.RoutePollingWhenRecalculationIsActive);
                    break;
                case RecalculationState.Completed:
                    SetPollRouteUpdatesSleepTime(_profileService.RoutePollingInterval);
                    break;
                default:
                    break;
            }
        }

        private async Task PollRouteUpdatesAndSendMessages(string name, string code, ulong routeDateCode,
            CancellationToken cancelToken)
        {
            while (true)
            {
                if (DateTimeOffset.UtcNow > _shutdownTimeUtc)
                {
                    // The loop stops itself through the public stop path, which also disposes the
                    // message subscription and detaches the connectivity handler, before telling
                    // listeners.
                    StopPollAndSendMessages();
                    OnRouteUpdateShutdown.Invoke(this, EventArgs.Empty);
                    break;
                }

                if (cancelToken.IsCancellationRequested)
                {
                    break;
                }

                await _deliveryService.GetLatestRouteStatusAndSendAnUpdateMessage(name, code, routeDateCode,
                    cancelToken, nameof(RouteUpdater) + "." + nameof(PollRouteUpdatesAndSendMessages), _updateTaskId);
                // Returns when the token is cancelled, the reset event is set or _sleepTime
                // passes, whichever comes first; the interval is read anew on every round.
                WaitHandle.WaitAny(
                    new WaitHandle[] {cancelToken.WaitHandle, _pollRouteUpdatesResetEvent},
                    _sleepTime);
            }
        }

        private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs args)
        {
            if (args.IsConnected)
            {
                _logService.Debug(
                    "We detected that we have a connection again. Start checking the back-end for route changes");
                ForcePollRouteUpdatesToRunImmediatly();
            }
        }

        private void ForcePollRouteUpdatesToRunImmediatly()
        {
            _pollRouteUpdatesResetEvent.Set();
        }
    }
}
