/*
 * Keeps stop answers in memory and in storage through a generic caching service, keyed per
 * assignment. It also exposes a stream that always gives the full current set: once at
 * subscription, and again each time the cache changes. The upload loop reads this stream, and the
 * uploaders write back to it through Cache and Delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Models;
using Courier.Models.Survey.Answer;
using Courier.Services.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Courier.Storage.Interfaces;
using Splat;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Keeps the answers in memory and in storage, one set per assignment of a stop; answering
    /// again replaces the earlier answers.
    /// </summary>
    public class StopAnswersCachingService : IStopAnswersCachingService
    {
        private readonly ICachingService<StopAnswers> _cachingService;

        public StopAnswersCachingService(IEnumerable<StopAnswers> stopAnswers, IStopAnswersStorage stopAnswersStorage = null)
        {
            // Example key: company "c", route "r", stop "s", assignment "a" gives "c/r/s/a". Two
            // answer sets with the same four ids share one key.
            _cachingService = new CachingService<StopAnswers>(
                stopAnswers,
                answers => $"{answers.CompanyId}/{answers.RouteId}/{answers.StopId}/{answers.AssignmentId}",
                stopAnswersStorage ?? Locator.Current.GetService<IStopAnswersStorage>());
            // Defer makes each subscriber read the set when it subscribes. The value a change
            // emits is ignored, and the whole set is read again from GetAll.
            StopAnswers = Observable.Defer(() => _cachingService.Items
                .Select(_ => GetAll())
                .StartWith(GetAll()));
        }

        public IObservable<IReadOnlyCollection<StopAnswers>> StopAnswers { get; }

        /// <summary>
        /// The constructor arguments take routeId before companyId. The time is stamped here in UTC
        /// when the answers are cached.
        /// </summary>
        public IObservable<Unit> Cache(
            string routeId,
            string companyId,
            string stopId,
            string assignmentId,
            string surveyId,
            IReadOnlyCollection<Answer> answers,
            DeviceLocation deviceLocation) =>
            Cache(new StopAnswers(routeId, companyId, stopId, assignmentId, surveyId, answers, deviceLocation, DateTimeOffset.UtcNow));

        public IObservable<Unit> Cache(StopAnswers answers) => _cachingService.Cache(answers);

        /// <summary>
        /// The answers given for the stop's first assignment, the one the stop is completed with.
        /// </summary>
        public StopAnswers Get(CompletedStop stop) =>
            _cachingService.Get(answers => answers.RouteId == stop.RouteId
                                           && answers.CompanyId == stop.CompanyId
                                           && answers.StopId == stop.StopId
                                           && answers.AssignmentId == stop.AssignmentIds.FirstOrDefault());

        public IReadOnlyCollection<StopAnswers> GetAll() => _cachingService.GetAll();

        public IObservable<Unit> Delete(IReadOnlyCollection<StopAnswers> stopAnswers) => _cachingService.Delete(stopAnswers);
    }
}
