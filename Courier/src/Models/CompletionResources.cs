/*
 * Bundles the arrivals, completed-stops and stop-answers caches into one read-only value, so a
 * caller gets all three together from a single object.
 */
using Courier.Services.StopCompletion.Interfaces;

namespace Courier.Models
{
    /// <summary>
    /// The three caches of completion data, handed out together by the completion resources gate.
    /// </summary>
    public class CompletionResources
    {
        /// <summary>
        /// Stores the three caches as given, without checking any of them for null.
        /// </summary>
        public CompletionResources(
            IArrivalsCachingService arrivalsCachingService,
            ICompletedStopsCachingService completedStopsCachingService,
            IStopAnswersCachingService stopAnswersCachingService)
        {
            ArrivalsCachingService = arrivalsCachingService;
            CompletedStopsCachingService = completedStopsCachingService;
            StopAnswersCachingService = stopAnswersCachingService;
        }

        public IArrivalsCachingService ArrivalsCachingService { get; }

        public ICompletedStopsCachingService CompletedStopsCachingService { get; }

        public IStopAnswersCachingService StopAnswersCachingService { get; }
    }
}
