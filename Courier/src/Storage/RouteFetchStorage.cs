/*
 * Caches fetched route details per route and company for one hour under keys
 * RouteDetails/routeId/companyId. It can also combine the cached copy with a fresh fetch.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Akavache;
using Courier.Models;
using Courier.Storage.Interfaces;
using static Akavache.JsonSerializationMixin;

namespace Courier.Storage
{
    public class RouteFetchStorage : IRouteFetchStorage
    {
        private const string RouteDetailsKey = "RouteDetails";
        private static readonly TimeSpan ExpirationTime = TimeSpan.FromHours(1);
        private readonly IBlobCache _blobCache;

        public RouteFetchStorage(IBlobCache blobCache = null)
        {
            _blobCache = blobCache ?? BlobCache.LocalMachine;
        }

        public IObservable<Unit> Save(Route value)
        {
            return _blobCache.InsertObject(CreateKey(value.RouteDescription.Id, value.RouteDescription.CompanyId), value, ExpirationTime);
        }

        public IObservable<Route> Get(string routeId, string companyId)
        {
            return _blobCache.GetObject<Route>(CreateKey(routeId, companyId))
                             .Catch(new Func<Exception, IObservable<Route>>((_) => Observable.Return<Route>(null)));
        }

        public IObservable<Unit> Delete(string routeId, string companyId)
        {
            return _blobCache.InvalidateObject<Route>(CreateKey(routeId, companyId));
        }

        public IObservable<Route> GetAndFetchLatest(string routeId, string companyId, Func<IObservable<Route>> fetchFunc)
        {
            // With no fetch predicate, the fetch always runs. Subscribers may get the cached route
            // first and then the fetched one, which is also stored. Expiry is one hour from the
            // time of this call.
            return _blobCache.GetAndFetchLatest(CreateKey(routeId, companyId), fetchFunc, null, DateTimeOffset.Now.Add(ExpirationTime));
        }

        private static string CreateKey(string routeId, string companyId)
        {
            return $"{RouteDetailsKey}/{routeId}/{companyId}";
        }
    }
}
