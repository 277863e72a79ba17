/*
 * Wraps an Akavache blob cache so that each keyed lookup, insert and invalidation is scoped to the
 * current settings' domain and username, which are appended to the caller's key before the call is
 * passed on. GetKey builds the scoped key, and the two GetKeys overloads apply it to key lists and
 * dictionaries; each keyed method calls one of them before delegating to the stored cache. Flush,
 * Vacuum, GetAllKeys, GetAllObjects, InvalidateAll and InvalidateAllObjects pass straight through
 * with no scoping. The settings service is resolved from the MvvmCross container on first key use,
 * so it must be registered before then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Akavache;
using MvvmCross;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Cache.Services
{
    public class LocalLiveCacheService : ILocalLiveCacheService
    {
        /// <summary>
        /// Every call goes to this cache; a constructor sets it once and nothing replaces it.
        /// </summary>
        private IBlobCache BlobCache;

        /// <summary>
        /// Static, so the first resolved settings instance is shared by all instances of this
        /// class.
        /// </summary>
        private static IEvrinorSettingsService _settingsService;
        public IEvrinorSettingsService SettingsService
        {
            // Resolves only while the field is null; every later call reuses the first instance.
            get
            {
                _settingsService = _settingsService ?? Mvx.Resolve<IEvrinorSettingsService>();
                return _settingsService;
            }
        }


        /// <summary>
        /// Plain concatenation with no separator, reading both settings on each call: key "orders"
        /// with Domain "d1" and Username "u1" gives "ordersd1u1". Changing either setting changes
        /// which entries later calls reach.
        /// </summary>
        public string GetKey(string key)
        {
            return key + this.SettingsService.Domain + this.SettingsService.Username;
        }

        /// <summary>
        /// Select is lazy, so GetKey and the settings it reads run when the blob cache enumerates
        /// the result, not here.
        /// </summary>
        public IEnumerable<string> GetKeys(IEnumerable<string> keys)
        {
            return keys.Select(key => GetKey(key));
        }

        /// <summary>
        /// Rewrites the caller's dictionary in place and returns that same instance, so the caller
        /// holds scoped keys after an insert.
        /// </summary>
        public IDictionary<string, T> GetKeys<T>(IDictionary<string, T> keyValuePairs)
        {
            // ToList takes a snapshot so the loop can remove and add entries without enumerating
            // the dictionary it is changing.
            foreach (var item in keyValuePairs.ToList())
            {
                keyValuePairs.Remove(item.Key);
                keyValuePairs.Add(GetKey(item.Key), item.Value);
            }
            return keyValuePairs;
        }

        /// <summary>
        /// Uses Akavache's LocalMachine cache when no cache is given.
        /// </summary>
        public LocalLiveCacheService()
        {
            this.BlobCache = Akavache.BlobCache.LocalMachine;
        }

        public LocalLiveCacheService(IBlobCache blobCache)
        {
            this.BlobCache = blobCache;
        }

        public IObservable<Unit> Flush()
        {
            return this.BlobCache.Flush();
        }

        public IObservable<IDictionary<string, byte[]>> Get(IEnumerable<string> keys)
        {
            return this.BlobCache.Get(GetKeys(keys));
        }

        public IObservable<byte[]> Get(string key)
        {
            return this.BlobCache.Get(GetKey(key));
        }

        /// <summary>
        /// Keys come back as stored, with the domain and username suffix attached and from every
        /// user.
        /// </summary>
        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return this.BlobCache.GetAllKeys();
        }

        /// <summary>
        /// Not filtered by user: returns objects of type T stored under any key.
        /// </summary>
        public IObservable<IEnumerable<T>> GetAllObjects<T>()
        {
            return this.BlobCache.GetAllObjects<T>();
        }

        public IObservable<IDictionary<string, DateTimeOffset?>> GetCreatedAt(IEnumerable<string> keys)
        {
            return this.BlobCache.GetCreatedAt(GetKeys(keys));
        }

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
        {
            return this.BlobCache.GetCreatedAt(GetKey(key));
        }

        public IObservable<T> GetObject<T>(string key)
        {
            return this.BlobCache.GetObject<T>(GetKey(key));
        }

        public IObservable<DateTimeOffset?> GetObjectCreatedAt<T>(string key)
        {
            return this.BlobCache.GetObjectCreatedAt<T>(GetKey(key));
        }

        public IObservable<IDictionary<string, T>> GetObjects<T>(IEnumerable<string> keys)
        {
            return this.BlobCache.GetObjects<T>(GetKeys(keys));
        }

        public IObservable<Unit> Insert(IDictionary<string, byte[]> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
        {
            return this.BlobCache.Insert(this.GetKeys<byte[]>(keyValuePairs), absoluteExpiration);
        }

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
        {
            return this.BlobCache.Insert(GetKey(key), data, absoluteExpiration);
        }

        public IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            return this.BlobCache.InsertObject<T>(GetKey(key), value, absoluteExpiration);
        }

        public IObservable<Unit> InsertObjects<T>(IDictionary<string, T> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
        {
            return this.BlobCache.InsertObjects<T>(this.GetKeys<T>(keyValuePairs), absoluteExpiration);
        }

        public IObservable<Unit> Invalidate(IEnumerable<string> keys)
        {
            return this.BlobCache.Invalidate(GetKeys(keys));
        }

        public IObservable<Unit> Invalidate(string key)
        {
            return this.BlobCache.Invalidate(GetKey(key));
        }

        /// <summary>
        /// Clears entries for every domain and user, not only the current one.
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
            return this.BlobCache.InvalidateObject<T>(GetKey(key));
        }

        public IObservable<Unit> InvalidateObjects<T>(IEnumerable<string> keys)
        {
            return this.BlobCache.InvalidateObjects<T>(GetKeys(keys));
        }

        public IObservable<Unit> Vacuum()
        {
            return this.BlobCache.Vacuum();
        }

        /// <summary>
        /// The key is scoped before the cache is checked, so a fetched value is stored under the
        /// scoped key.
        /// </summary>
        public IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?))
        {
            return this.BlobCache.GetOrFetchObject<T>(GetKey(key), fetchFunc, absoluteExpiration);
        }

        public IObservable<T> GetOrCreateObject<T>(string key, Func<T> fetchFunc, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?))
        {
            return this.BlobCache.GetOrCreateObject<T>(GetKey(key), fetchFunc, absoluteExpiration);
        }

        /// <summary>
        /// Only the key is scoped; fetchPredicate and absoluteExpiration pass through unchanged.
        /// </summary>
        public IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?))
        {
            return this.BlobCache.GetAndFetchLatest<T>(GetKey(key), fetchFunc, fetchPredicate, absoluteExpiration);
        }
    }
}
