/*
 * Caches arrivals and publishes them through IArrivalProvider. Entries are cached, read and
 * deleted either as Arrival objects or by route, company and stop ids.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface IArrivalsCachingService : IArrivalProvider
    {
        /// <summary>
        /// Cache overload that takes the arrival's parts instead of an Arrival object.
        /// </summary>
        IObservable<Unit> Cache(string routeId, string companyId, string stopId, List<string> assignmentIds, DeviceLocation deviceLocation);

        IObservable<Unit> Cache(Arrival arrival);

        Arrival Get(CompletedStop completedStop);

        IReadOnlyCollection<Arrival> GetAll();

        IObservable<Unit> Delete(IReadOnlyCollection<Arrival> arrivals);

        IObservable<Unit> Delete(string routeId, string companyId, string stopId);
    }
}
