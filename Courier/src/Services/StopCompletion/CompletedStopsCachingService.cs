/*
 * Wraps a generic caching service for completed stops, keyed by company, route, stop and first
 * assignment id, with the injected or located storage. The overloads build a completed stop
 * stamped with the current UTC time and cache it. CompletedStops emits a snapshot on subscribe and
 * after each change, and the lookup finds a stop by any of its assignments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Models;
using Courier.Services.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Courier.Storage.Interfaces;
using Splat;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Keeps the completed stops in memory and in storage, keyed like the storage by the stop and
    /// its first assignment.
    /// </summary>
    public class CompletedStopsCachingService : ICompletedStopsCachingService
    {
        private readonly ICachingService<CompletedStop> _cachingService;

        public CompletedStopsCachingService(IEnumerable<CompletedStop> completedStops, ICompletedStopsStorage completedStopsStorage = null)
        {
            // Only the first assignment enters the key: a stop with assignments A1 and A2 at
            // company C, route R, stop S is keyed "C/R/S/A1". Completions of one stop that begin
            // with different assignments therefore get separate keys.
            _cachingService = new CachingService<CompletedStop>(
                completedStops,
                stop => $"{stop.CompanyId}/{stop.RouteId}/{stop.StopId}/{stop.AssignmentIds.FirstOrDefault()}",
                completedStopsStorage ?? Locator.Current.GetService<ICompletedStopsStorage>());
            // Defer delays the first GetAll until subscription, so a late subscriber sees the
            // current stops first.
            CompletedStops = Observable.Defer(() => _cachingService.Items
                .Select(_ => GetAll())
                .StartWith(GetAll()));
        }

        public IObservable<IReadOnlyCollection<CompletedStop>> CompletedStops { get; }

        public IObservable<Unit> CacheCompletedStop(string routeId, string companyId, string stopId, string assignmentId, DeviceLocation deviceLocation) =>
            CacheCompletedStop(routeId, companyId, stopId, new[] { assignmentId }, deviceLocation);

        /// <summary>
        /// The assignment ids are copied into a new list for the completed stop.
        /// </summary>
        public IObservable<Unit> CacheCompletedStop(string routeId, string companyId, string stopId, IReadOnlyCollection<string> assignmentIds, DeviceLocation deviceLocation) =>
            CacheCompletedStop(new CompletedStop(routeId, companyId, stopId, assignmentIds.ToList(), deviceLocation, DateTimeOffset.UtcNow));

        public IObservable<Unit> CacheCompletedStop(CompletedStop completedStop) => _cachingService.Cache(completedStop);

        /// <summary>
        /// The completed stop whose assignments include the answered one.
        /// </summary>
        public CompletedStop Get(StopAnswers answers) =>
            _cachingService.Get(stop => stop.RouteId == answers.RouteId
                                        && stop.CompanyId == answers.CompanyId
                                        && stop.StopId == answers.StopId
                                        && stop.AssignmentIds.Contains(answers.AssignmentId));

        public IReadOnlyCollection<CompletedStop> GetAll() => _cachingService.GetAll();

        public IObservable<Unit> Delete(IReadOnlyCollection<CompletedStop> completedStop) => _cachingService.Delete(completedStop);
    }
}
