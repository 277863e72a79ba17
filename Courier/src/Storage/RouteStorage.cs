/*
 * Persists a single current route under one fixed key with no expiry, so each save replaces the
 * previous route.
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
    public class RouteStorage : IRouteStorage
    {
        private const string RouteStorageKey = "RouteStorageKey";

        private readonly IBlobCache _blobCache;

        public RouteStorage(IBlobCache blobCache = null)
        {
            _blobCache = blobCache ?? BlobCache.LocalMachine;
        }

        public IObservable<Unit> Save(Route value)
        {
            return _blobCache.InsertObject(RouteStorageKey, value);
        }

        public IObservable<Route> Get()
        {
            return _blobCache.GetObject<Route>(RouteStorageKey)
                             .Catch(( System.Collections.Generic.KeyNotFoundException _ ) => Observable.Return<Route>(null));
        }

        public IObservable<Unit> Delete()
        {
            // Invalidating removes the entry, after which Get yields null.
            return _blobCache.InvalidateObject<Route>(RouteStorageKey);
        }
    }
}
