/*
 * Runs one background upload loop per start. Item changes and a 30-second timer both trigger a
 * round, and a one-second quiet period merges triggers that come close together. Each round waits
 * on the resources gate, then passes the newest item snapshot and the resources to the caller's
 * upload delegate. Rounds run one at a time. StartUpload replaces any running loop, and StopUpload
 * cancels the round in flight and ends the subscription; both hold one lock, so starts and stops
 * do not interleave.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using Courier.Models;
using Courier.Services.StopCompletion.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using ReactiveUI;
using Splat;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Uploads in the background while started: whenever the cached items change, and again every
    /// half minute (for what failed before), it takes the gate and hands the current items and the
    /// caches to the upload delegate. Rounds run one after the other; a failed round is logged and
    /// left for the next one.
    /// </summary>
    public class CompletionUploader<TUpload> : ICompletionUploader<TUpload>
    {
        private static readonly TimeSpan RetryInterval = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan QuietPeriod = TimeSpan.FromSeconds(1);

        private readonly IObservable<IReadOnlyCollection<TUpload>> _items;
        private readonly ICompletionResourcesGate _completionResourcesGate;
        private readonly ILoggingService _loggingService;
        private readonly IScheduler _scheduler;
        private readonly object _mutex = new object();
        private IDisposable _uploads;
        private CancellationTokenSource _cancellation;

        public CompletionUploader(
            IObservable<IReadOnlyCollection<TUpload>> items,
            ICompletionResourcesGate completionResourcesGate,
            ILoggingService loggingService = null,
            IScheduler scheduler = null)
        {
            _items = items;
            _completionResourcesGate = completionResourcesGate;
            _loggingService = (loggingService ?? Locator.Current.GetService<ILoggingService>())?.Bind(this);
            // A caller can pass a test scheduler, which then drives both the retry timer and the
            // throttle.
            _scheduler = scheduler ?? RxApp.TaskpoolScheduler;
        }

        public void StartUpload(Func<IEnumerable<TUpload>, CompletionResources, CancellationToken, IObservable<Unit>> upload)
        {
            // Monitor locks are reentrant, so calling StopUpload while holding this lock does not
            // deadlock.
            lock (_mutex)
            {
                StopUpload();
                // This token lives in a local, so a loop that is later replaced keeps its own
                // cancelled token and never picks up the new one.
                var cancellation = new CancellationTokenSource();
                IReadOnlyCollection<TUpload> latest = Array.Empty<TUpload>();
                _cancellation = cancellation;
                // Example: items change at 0 s and 0.5 s, so one round runs at 1.5 s; the timer
                // fires at 30 s, so a round runs at 31 s unless another trigger arrives first.
                // Wait is called once a trigger passes the throttle, but the delegate reads latest
                // only when the gate gives resources, so it gets the newest items. Take(1) ends a
                // round at the delegate's first value, and Concat starts the next round only after
                // that. Catch turns a failure into an empty round, so the loop keeps going.
                _uploads = _items
                    .Do(items => latest = items)
                    .Select(_ => Unit.Default)
                    .Merge(Observable.Interval(RetryInterval, _scheduler).Select(_ => Unit.Default))
                    .Throttle(QuietPeriod, _scheduler)
                    .Select(_ => _completionResourcesGate.Wait(cancellation.Token)
                        .SelectMany(resources => upload(latest, resources, cancellation.Token))
                        .Take(1)
                        .Catch<Unit, System.Exception>(e =>
                        {
                            _loggingService?.Error(e, "Upload of {type} failed", typeof(TUpload).Name);
                            return Observable.Empty<Unit>();
                        }))
                    .Concat()
                    .Subscribe();
            }
        }

        public void StopUpload()
        {
            lock (_mutex)
            {
                // The token is cancelled before disposal so that a round still waiting on the gate
                // or uploading sees the cancellation.
                _cancellation?.Cancel();
                _uploads?.Dispose();
                _cancellation = null;
                _uploads = null;
            }
        }
    }
}
