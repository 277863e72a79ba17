using System;
using System.Reactive.Linq;

namespace Courier.Extensions
{
    /// <summary>
    /// Extension methods for classes of type <see cref="IObservable{T}"/>.
    /// </summary>
    public static class ObservableExtensions
    {
        /// <summary>
        /// Convergent backoff observable.
        /// </summary>
        /// <typeparam name="T">Observable source type.</typeparam>
        /// <param name="source">Observable source.</param>
        /// <param name="duration">Time span after which subscription should be delayed.</param>
        /// <returns>Observable which retries with backoff.</returns>
        public static IObservable<T> RetryWithBackOff<T>(this IObservable<T> source, TimeSpan duration)
        {
            // This flag is shared by every resubscription of the returned observable, so only the
            // very first subscription skips the delay.
            var firstAttempt = true;

            // Retry resubscribes to the Defer on each error, so the lambda runs again and picks
            // the delayed branch from then on. The delay is fixed, not growing: with a 5 second
            // duration, each failure waits 5 seconds.
            return Observable.Retry(Observable.Defer(() =>
            {
                try
                {
                    return firstAttempt
                        ? source
                        : Observable.DelaySubscription(source, duration);
                }
                finally
                {
                    // Cleared in finally so the flag flips even though the branch returns first.
                    firstAttempt = false;
                }
            }));
        }

        /// <summary>
        /// Convergent backoff observable, or see next observable value.
        /// </summary>
        /// <typeparam name="TSource">Type of source element.</typeparam>
        /// <typeparam name="TAny">Type of observable value.</typeparam>
        /// <param name="source">Observable source.</param>
        /// <param name="duration">Time span after which subscription should be delayed.</param>
        /// <param name="redo">Additional way of initiating retry logic.</param>
        /// <returns>Observable which retries with backoff or when redo is called.</returns>
        public static IObservable<TSource> RetryWithBackOffOrWhen<TSource, TAny>(this IObservable<TSource> source, TimeSpan duration, IObservable<TAny> redo)
        {
            // Shared across resubscriptions, so only the first subscription goes straight to the
            // source.
            var firstAttempt = true;

            return Observable.Retry(Observable.Defer(() =>
            {
                try
                {
                    // After a failure, Amb takes whichever comes first: the delayed
                    // resubscription, or the first redo value followed by an immediate
                    // resubscription.
                    return firstAttempt
                        ? source
                        : Observable.Amb(Observable.DelaySubscription(source, duration), Observable.Take(redo, 1).SelectMany(_ => source));
                }
                finally
                {
                    firstAttempt = false;
                }
            }));
        }
    }
}
