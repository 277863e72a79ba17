// Stand-in for Akavache's extension methods (bulk, JSON object and relative-time helpers), built
// on the members of IBlobCache.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace Akavache
{
    public static class BulkOperationsMixin
    {
        public static IObservable<Unit> Insert(this IBlobCache cache, IDictionary<string, byte[]> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
        {
            return keyValuePairs.Select(pair => cache.Insert(pair.Key, pair.Value, absoluteExpiration)).Concat().LastOrDefaultAsync();
        }

        /// <summary>
        /// Missing and expired keys are left out of the result.
        /// </summary>
        public static IObservable<IDictionary<string, byte[]>> Get(this IBlobCache cache, IEnumerable<string> keys)
        {
            return Collect(keys, key => cache.Get(key));
        }

        public static IObservable<IDictionary<string, DateTimeOffset?>> GetCreatedAt(this IBlobCache cache, IEnumerable<string> keys)
        {
            return keys.ToObservable()
                .SelectMany(key => cache.GetCreatedAt(key).Select(createdAt => new KeyValuePair<string, DateTimeOffset?>(key, createdAt)))
                .ToList()
                .Select(pairs => (IDictionary<string, DateTimeOffset?>)pairs.ToDictionary(pair => pair.Key, pair => pair.Value));
        }

        public static IObservable<Unit> Invalidate(this IBlobCache cache, IEnumerable<string> keys)
        {
            return keys.Select(cache.Invalidate).Concat().LastOrDefaultAsync();
        }

        internal static IObservable<IDictionary<string, TValue>> Collect<TValue>(IEnumerable<string> keys, Func<string, IObservable<TValue>> get)
        {
            return keys.ToObservable()
                .SelectMany(key => get(key)
                    .Select(value => new KeyValuePair<string, TValue>(key, value))
                    .Catch<KeyValuePair<string, TValue>, KeyNotFoundException>(_ => Observable.Empty<KeyValuePair<string, TValue>>()))
                .ToList()
                .Select(pairs => (IDictionary<string, TValue>)pairs.ToDictionary(pair => pair.Key, pair => pair.Value));
        }
    }

    /// <summary>
    /// Only some of the library's helpers exist here; for example, there is no GetOrFetchObject
    /// overload taking a Func&lt;IObservable&lt;T&gt;&gt;.
    /// </summary>
    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObjects<T>(this IBlobCache cache, IDictionary<string, T> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
        {
            return keyValuePairs.Select(pair => cache.InsertObject(pair.Key, pair.Value, absoluteExpiration)).Concat().LastOrDefaultAsync();
        }

        /// <summary>
        /// Missing and expired keys are left out of the result.
        /// </summary>
        public static IObservable<IDictionary<string, T>> GetObjects<T>(this IBlobCache cache, IEnumerable<string> keys)
        {
            return BulkOperationsMixin.Collect(keys, key => cache.GetObject<T>(key));
        }

        public static IObservable<Unit> InvalidateObjects<T>(this IBlobCache cache, IEnumerable<string> keys)
        {
            return keys.Select(cache.InvalidateObject<T>).Concat().LastOrDefaultAsync();
        }

        /// <summary>
        /// The cached value, or else fetchFunc's result, which is stored first. Runs on subscribe.
        /// </summary>
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            return Observable.Defer(() => cache.GetObject<T>(key)
                .Catch<T, KeyNotFoundException>(_ => Observable.FromAsync(fetchFunc)
                    .SelectMany(value => cache.InsertObject(key, value, absoluteExpiration).Select(__ => value))));
        }

        public static IObservable<T> GetOrCreateObject<T>(this IBlobCache cache, string key, Func<T> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            return cache.GetOrFetchObject(key, () => Task.FromResult(fetchFunc()), absoluteExpiration);
        }

        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? expiration = null)
        {
            return cache.GetAndFetchLatest(key, () => fetchFunc().ToObservable(), fetchPredicate, expiration);
        }

        /// <summary>
        /// Emits the cached value if there is a readable one, then fetches (always when nothing is
        /// cached, otherwise when fetchPredicate is null or true for the entry's creation time),
        /// stores the fetched value and emits it. A failed fetch ends the sequence with its error.
        /// </summary>
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache cache, string key, Func<IObservable<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? expiration = null)
        {
            // The library's overload also takes shouldInvalidateOnError and
            // cacheValidationPredicate, which are missing here. So a failed fetch never
            // invalidates the cached entry, and every fetched value is stored.
            return Observable.Defer(() =>
            {
                var cached = cache.GetObject<T>(key).Catch<T, Exception>(_ => Observable.Empty<T>());
                var fetch = cache.GetObjectCreatedAt<T>(key).SelectMany(createdAt =>
                    createdAt == null || fetchPredicate == null || fetchPredicate(createdAt.Value)
                        ? fetchFunc().SelectMany(value => cache.InsertObject(key, value, expiration).Select(_ => value))
                        : Observable.Empty<T>());
                return cached.Concat(fetch);
            });
        }
    }

    public static class RelativeTimeMixin
    {
        /// <summary>
        /// Counts from DateTimeOffset.Now, where the library counts from the cache's scheduler
        /// clock; IBlobCache here has no Scheduler.
        /// </summary>
        public static IObservable<Unit> Insert(this IBlobCache cache, string key, byte[] data, TimeSpan expiration)
        {
            return cache.Insert(key, data, DateTimeOffset.Now + expiration);
        }

        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value, TimeSpan expiration)
        {
            return cache.InsertObject(key, value, DateTimeOffset.Now + expiration);
        }
    }
}
