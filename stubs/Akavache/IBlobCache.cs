// Stand-in for Akavache's IBlobCache: a key/value store whose entries may expire. Raw entries
// are byte arrays; object entries are JSON and remember their type for GetAllObjects.
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Akavache
{
    public interface IBlobCache
    {
        IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null);

        /// <summary>
        /// Fails with KeyNotFoundException when the key is missing or expired.
        /// </summary>
        IObservable<byte[]> Get(string key);

        IObservable<IEnumerable<string>> GetAllKeys();

        /// <summary>
        /// Null when the key is missing or expired.
        /// </summary>
        IObservable<DateTimeOffset?> GetCreatedAt(string key);

        IObservable<Unit> Flush();

        IObservable<Unit> Invalidate(string key);

        IObservable<Unit> InvalidateAll();

        /// <summary>
        /// Drops expired entries.
        /// </summary>
        IObservable<Unit> Vacuum();

        IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);

        /// <summary>
        /// Fails with KeyNotFoundException when the key is missing or expired.
        /// </summary>
        IObservable<T> GetObject<T>(string key);

        /// <summary>
        /// Every live entry that was inserted as a T.
        /// </summary>
        IObservable<IEnumerable<T>> GetAllObjects<T>();

        IObservable<DateTimeOffset?> GetObjectCreatedAt<T>(string key);

        IObservable<Unit> InvalidateObject<T>(string key);

        IObservable<Unit> InvalidateAllObjects<T>();
    }
}
