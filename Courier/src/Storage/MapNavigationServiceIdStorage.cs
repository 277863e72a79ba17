/*
 * Keeps one string, the chosen map navigation service id, in an Akavache blob cache under a fixed
 * key. It uses the local-machine cache when none is injected.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Akavache;
using Courier.Storage.Interfaces;

namespace Courier.Storage
{
    public class MapNavigationServiceIdStorage : IMapNavigationServiceIdStorage
    {
        /// <summary>
        /// Every instance shares this one entry, so Save replaces any earlier id.
        /// </summary>
        private const string Key = nameof(MapNavigationServiceIdStorage);
        private readonly IBlobCache _blobCache;

        public MapNavigationServiceIdStorage(IBlobCache blobCache = null)
        {
            _blobCache = blobCache ?? BlobCache.LocalMachine;
        }

        public IObservable<Unit> Save(string value) =>
            _blobCache.InsertObject(Key, value);

       public IObservable<Unit> Delete() =>
            _blobCache.InvalidateObject<string>(Key);

        /// <summary>
        /// A missing entry yields null instead of a KeyNotFoundException, so null means no id has
        /// been saved yet.
        /// </summary>
        public IObservable<string> Get() => _blobCache.GetObject<string>(Key).Catch((KeyNotFoundException _) => Observable.Return<string>(null));
    }
}
