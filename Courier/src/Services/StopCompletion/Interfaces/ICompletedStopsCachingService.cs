/*
 * Caches completed stops and publishes them through ICompletedStopsProvider. Stops are cached from
 * their parts or as objects, looked up by their stop answers, listed, and deleted in batches.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface ICompletedStopsCachingService : ICompletedStopsProvider
    {
        /// <summary>
        /// Single-assignment form of the overload below.
        /// </summary>
        IObservable<Unit> CacheCompletedStop(
            string routeId,
            string companyId,
            string stopId,
            string assignmentId,
            DeviceLocation deviceLocation);

        /// <summary>
        /// Takes several assignment ids for one stop.
        /// </summary>
        IObservable<Unit> CacheCompletedStop(
            string routeId,
            string companyId,
            string stopId,
            IReadOnlyCollection<string> assignmentIds,
            DeviceLocation deviceLocation);

        IObservable<Unit> CacheCompletedStop(CompletedStop completedStop);

        /// <summary>
        /// Finds the completed stop that matches the given answers.
        /// </summary>
        CompletedStop Get(StopAnswers answers);

        IReadOnlyCollection<CompletedStop> GetAll();

        IObservable<Unit> Delete(IReadOnlyCollection<CompletedStop> completedStop);
    }
}
