/*
 * Wraps a generic caching service for arrivals, giving it a key built from company, route and stop
 * and the injected or located arrivals storage. Arrivals exposes a full snapshot on subscribe and
 * after each change of the underlying items. The lookups and deletes below all work on GetAll
 * snapshots matched by route, company and stop.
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
    /// Keeps the arrivals in memory and in storage, one per stop of a route of a company; a new
    /// arrival at a stop replaces the earlier one.
    /// </summary>
    public class ArrivalsCachingService : IArrivalsCachingService
    {
        private readonly ICachingService<Arrival> _cachingService;

        public ArrivalsCachingService(IEnumerable<Arrival> arrivals, IArrivalsStorage arrivalsStorage = null)
        {
            // The key joins company, route and stop, e.g. company C, route R, stop S gives
            // "C/R/S", so assignment ids and the arrival time play no part in it.
            _cachingService = new CachingService<Arrival>(
                arrivals,
                arrival => $"{arrival.CompanyId}/{arrival.RouteId}/{arrival.StopId}",
                arrivalsStorage ?? Locator.Current.GetService<IArrivalsStorage>());
            // Defer takes the first snapshot at subscription rather than at construction, and
            // StartWith gives each new subscriber the current arrivals before any change.
            Arrivals = Observable.Defer(() => _cachingService.Items
                .Select(_ => GetAll())
                .StartWith(GetAll()));
        }

        public IObservable<IReadOnlyCollection<Arrival>> Arrivals { get; }

        public IObservable<Unit> Cache(string routeId, string companyId, string stopId, List<string> assignmentIds, DeviceLocation deviceLocation) =>
            Cache(new Arrival(routeId, companyId, stopId, assignmentIds, deviceLocation, DateTimeOffset.UtcNow));

        public IObservable<Unit> Cache(Arrival arrival) => _cachingService.Cache(arrival);

        /// <summary>
        /// Matches on route, company and stop only, the same fields as the key; the completed
        /// stop's assignments are not compared.
        /// </summary>
        public Arrival Get(CompletedStop completedStop) =>
            _cachingService.Get(arrival => arrival.RouteId == completedStop.RouteId
                                           && arrival.CompanyId == completedStop.CompanyId
                                           && arrival.StopId == completedStop.StopId);

        public IReadOnlyCollection<Arrival> GetAll() => _cachingService.GetAll();

        public IObservable<Unit> Delete(IReadOnlyCollection<Arrival> arrivals) => _cachingService.Delete(arrivals);

        /// <summary>
        /// Completes at once when no arrival is stored for the stop.
        /// </summary>
        public IObservable<Unit> Delete(string routeId, string companyId, string stopId)
        {
            // Filters a snapshot taken now, so an arrival cached after this call is not part of
            // the delete.
            var arrivals = GetAll()
                .Where(arrival => arrival.RouteId == routeId && arrival.CompanyId == companyId && arrival.StopId == stopId)
                .ToList();
            return arrivals.Any() ? Delete(arrivals) : Observable.Return(Unit.Default);
        }
    }
}
