using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Courier.Models;
using Courier.Services.StopCompletion.Interfaces;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Hands the three completion caches to one user at a time, so reading, uploading and changing
    /// them never interleave.
    /// </summary>
    public class CompletionResourcesGate : ICompletionResourcesGate
    {
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private readonly CompletionResources _resources;

        public CompletionResourcesGate(
            IArrivalsCachingService arrivalsCachingService,
            ICompletedStopsCachingService completedStopsCachingService,
            IStopAnswersCachingService stopAnswersCachingService)
        {
            _resources = new CompletionResources(arrivalsCachingService, completedStopsCachingService, stopAnswersCachingService);
        }

        public IObservable<IReadOnlyCollection<Arrival>> Arrivals => _resources.ArrivalsCachingService.Arrivals;

        public IObservable<IReadOnlyCollection<CompletedStop>> CompletedStops => _resources.CompletedStopsCachingService.CompletedStops;

        public IObservable<IReadOnlyCollection<StopAnswers>> StopAnswers => _resources.StopAnswersCachingService.StopAnswers;

        /// <summary>
        /// Emits the resources once the gate is free and holds the gate until the subscription
        /// ends, so a user takes what it needs (e.g. with Take(1)) and thereby lets the next one in.
        /// A cancelled token ends the wait with an OperationCanceledException.
        /// </summary>
        public IObservable<CompletionResources> Wait(CancellationToken token = default) =>
            Observable.Create<CompletionResources>(observer =>
            {
                var cancellation = CancellationTokenSource.CreateLinkedTokenSource(token);
                var mutex = new object();
                var acquired = false;
                var disposed = false;
                _semaphore.WaitAsync(cancellation.Token).ContinueWith(task =>
                {
                    if (task.IsCanceled || task.IsFaulted)
                    {
                        observer.OnError(new OperationCanceledException(token));
                        return;
                    }

                    lock (mutex)
                    {
                        if (disposed)
                        {
                            _semaphore.Release();
                            return;
                        }

                        acquired = true;
                    }

                    observer.OnNext(_resources);
                }, TaskContinuationOptions.ExecuteSynchronously);

                return Disposable.Create(() =>
                {
                    lock (mutex)
                    {
                        disposed = true;
                        if (acquired)
                        {
                            acquired = false;
                            _semaphore.Release();
                        }
                    }

                    cancellation.Cancel();
                    cancellation.Dispose();
                });
            });
    }
}
