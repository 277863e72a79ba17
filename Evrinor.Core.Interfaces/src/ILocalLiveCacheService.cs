/*
 * Declares a reactive key-value cache in which every operation returns an IObservable. Raw byte
 * arrays and typed objects are read, inserted with an optional absolute expiration, and
 * invalidated by key, by type or all at once, while keys and creation times can be listed and
 * Flush and Vacuum are offered. The last three members pair a read with a fetch function that
 * produces the value, asynchronously or synchronously.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace Evrinor.Core.Interfaces
{
	public interface ILocalLiveCacheService
	{
		IObservable<byte[]> Get(string key);

		IObservable<IDictionary<string, byte[]>> Get(IEnumerable<string> keys);

		IObservable<T> GetObject<T>(string key);

		IObservable<IEnumerable<T>> GetAllObjects<T>();

		IObservable<IDictionary<string, T>> GetObjects<T>(IEnumerable<string> keys);

		/// <summary>
		/// With absoluteExpiration left at null, an insert passes no expiration.
		/// </summary>
		IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?));

		IObservable<Unit> Insert(IDictionary<string, byte[]> keyValuePairs, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?));

		IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?));

		IObservable<Unit> InsertObjects<T>(IDictionary<string, T> keyValuePairs, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?));

		IObservable<Unit> Invalidate(string key);

		IObservable<Unit> Invalidate(IEnumerable<string> keys);

		IObservable<Unit> InvalidateObject<T>(string key);

		IObservable<Unit> InvalidateObjects<T>(IEnumerable<string> keys);

		IObservable<Unit> InvalidateAll();

		IObservable<Unit> InvalidateAllObjects<T>();

		IObservable<IEnumerable<string>> GetAllKeys();

		IObservable<DateTimeOffset?> GetCreatedAt(string key);

		/// <summary>
		/// Creation times are nullable, for keys or objects that have no recorded time.
		/// </summary>
		IObservable<DateTimeOffset?> GetObjectCreatedAt<T>(string key);

		IObservable<IDictionary<string, DateTimeOffset?>> GetCreatedAt(IEnumerable<string> keys);

		IObservable<Unit> Flush();

		IObservable<Unit> Vacuum();

		IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?));

		IObservable<T> GetOrCreateObject<T>(string key, Func<T> fetchFunc, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?));

		/// <summary>
		/// This also takes an optional predicate over a DateTimeOffset, null by default.
		/// </summary>
		IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?));
	}
}
