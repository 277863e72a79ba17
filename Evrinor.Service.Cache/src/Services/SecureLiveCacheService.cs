/*
 * Passes each call straight to one Akavache blob cache, by default the Secure one, with keys,
 * dictionaries and expirations unchanged. Unlike LocalLiveCacheService it appends no domain or
 * username, so the same key reaches the same entry whichever user is set. Each method returns the
 * cache's observable as it is, so results, errors and when work starts all follow that cache.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using Akavache;
using MvvmCross;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Cache.Services
{
    public class SecureLiveCacheService : ISecureLiveCacheService
    {

        /// <summary>
        /// Set once by a constructor; every method delegates to it.
        /// </summary>
        private IBlobCache BlobCache;

        public SecureLiveCacheService()
        {
            // Uses Akavache's Secure cache when no cache is given.
            this.BlobCache = Akavache.BlobCache.Secure;
        }

        /// <summary>
        /// Any IBlobCache can be supplied and is used as given.
        /// </summary>
        public SecureLiveCacheService(IBlobCache blobCache)
        {
            this.BlobCache = blobCache;
        }

        public IObservable<Unit> Flush()
        {
            return this.BlobCache.Flush();
        }

        /// <summary>
        /// Keys go through as given, so an entry is found only by the exact key it was stored
        /// under.
        /// </summary>
        public IObservable<IDictionary<string, byte[]>> Get(IEnumerable<string> keys)
        {
            return this.BlobCache.Get(keys);
        }

        public IObservable<byte[]> Get(string key)
        {
            return this.BlobCache.Get(key);
        }

        /// <summary>
        /// Keys come back exactly as stored, with no suffix to strip.
        /// </summary>
        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return this.BlobCache.GetAllKeys();
        }

        public IObservable<IEnumerable<T>> GetAllObjects<T>()
        {
            return this.BlobCache.GetAllObjects<T>();
        }

        public IObservable<IDictionary<string, DateTimeOffset?>> GetCreatedAt(IEnumerable<string> keys)
        {
            return this.BlobCache.GetCreatedAt(keys);
        }

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
        {
            return this.BlobCache.GetCreatedAt(key);
        }

        public IObservable<T> GetObject<T>(string key)
        {
            return this.BlobCache.GetObject<T>(key);
        }

        public IObservable<DateTimeOffset?> GetObjectCreatedAt<T>(string key)
        {
            return this.BlobCache.GetObjectCreatedAt<T>(key);
        }

        public IObservable<IDictionary<string, T>> GetObjects<T>(IEnumerable<string> keys)
        {
            return this.BlobCache.GetObjects<T>(keys);
        }

        /// <summary>
        /// The dictionary is passed on as it is, not rewritten the way the local service's insert
        /// rewrites it.
        /// </summary>
        public IObservable<Unit> Insert(IDictionary<string, byte[]> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
        {
            return this.BlobCache.Insert(keyValuePairs, absoluteExpiration);
        }

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
        {
            return this.BlobCache.Insert(key, data, absoluteExpiration);
        }

        public IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            return this.BlobCache.InsertObject<T>(key, value, absoluteExpiration);
        }

        /// <summary>
        /// As with byte inserts, the caller's dictionary is left untouched.
        /// </summary>
        public IObservable<Unit> InsertObjects<T>(IDictionary<string, T> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
        {
            return this.BlobCache.InsertObjects<T>(keyValuePairs, absoluteExpiration);
        }

        public IObservable<Unit> Invalidate(IEnumerable<string> keys)
        {
            return this.BlobCache.Invalidate(keys);
        }

        public IObservable<Unit> Invalidate(string key)
        {
            return this.BlobCache.Invalidate(key);
        }

        /// <summary>
        /// Clears everything in the cache held in the field.
        /// </summary>
        public IObservable<Unit> InvalidateAll()
        {
            return this.BlobCache.InvalidateAll();
        }

        public IObservable<Unit> InvalidateAllObjects<T>()
        {
            return this.BlobCache.InvalidateAllObjects<T>();
        }

        public IObservable<Unit> InvalidateObject<T>(string key)
        {
            return this.BlobCache.InvalidateObject<T>(key);
        }

        public IObservable<Unit> InvalidateObjects<T>(IEnumerable<string> keys)
        {
            return this.BlobCache.InvalidateObjects<T>(keys);
        }

        public IObservable<Unit> Vacuum()
        {
            return this.BlobCache.Vacuum();
        }
        /// <summary>
        /// On a miss the fetched value is stored under the same unscoped key.
        /// </summary>
        public IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?))
        {
            return this.BlobCache.GetOrFetchObject<T>(key, fetchFunc, absoluteExpiration);
        }

        public IObservable<T> GetOrCreateObject<T>(string key, Func<T> fetchFunc, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?))
        {
            return this.BlobCache.GetOrCreateObject<T>(key, fetchFunc, absoluteExpiration);
        }

        /// <summary>
        /// fetchPredicate and absoluteExpiration pass through unchanged, a null predicate included.
        /// </summary>
        public IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?))
        {
            return this.BlobCache.GetAndFetchLatest<T>(key, fetchFunc, fetchPredicate, absoluteExpiration);
        }
    }
}
