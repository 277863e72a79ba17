/*
 * Route storage keyed by route and company id. GetAndFetchLatest also takes a fetch function that
 * produces a route observable.
 */
using Courier.Models;
using System;
using System.Reactive;

namespace Courier.Storage.Interfaces
{
    public interface IRouteFetchStorage : IStorage<Route>
    {
        IObservable<Route> Get(string routeId, string companyId);

        IObservable<Route> GetAndFetchLatest(string routeId, string companyId, Func<IObservable<Route>> fetchFunc);

        IObservable<Unit> Delete(string routeId, string companyId);
    }
}
