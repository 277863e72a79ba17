// Stand-in for Akavache.Sqlite3's SQLitePersistentBlobCache. Instead of a SQLite database it keeps
// one JSON file per key in the given folder, written as soon as an entry changes and read back
// when the cache is created, so entries survive a restart of the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Akavache.Sqlite3
{
    /// <summary>
    /// The library's cache is disposable and has Shutdown and Scheduler; none of these exist here.
    /// </summary>
    public class SQLitePersistentBlobCache : IBlobCache
    {
        private static readonly JsonSerializerSettings ObjectSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private readonly string _folder;
        private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>();

        /// <summary>
        /// Takes a folder and fills it with one JSON file per key, where the library's constructor
        /// takes the path of a SQLite database file.
        /// </summary>
        public SQLitePersistentBlobCache(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(folder, "*.json"))
            {
                try
                {
                    var entry = JsonConvert.DeserializeObject<Entry>(File.ReadAllText(file));
                    if (entry?.Key != null)
                    {
                        _entries[entry.Key] = entry;
                    }
                }
                catch (JsonException)
                {
                    // A file cut short by a crash is skipped; its key reads as missing.
                }
            }
        }

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
        {
            return Run(() => Store(key, data, null, absoluteExpiration));
        }

        public IObservable<byte[]> Get(string key)
        {
            return Run(() => Find(key).Value);
        }

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return Run(() => Live().Select(entry => entry.Key).ToList().AsEnumerable());
        }

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
        {
            return Run(() => TryFind(key)?.CreatedAt);
        }

        public IObservable<Unit> Flush()
        {
            // Every change is already on disk.
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> Invalidate(string key)
        {
            return Run(() => Remove(key));
        }

        public IObservable<Unit> InvalidateAll()
        {
            return Run(() => RemoveWhere(entry => true));
        }

        public IObservable<Unit> Vacuum()
        {
            return Run(() => RemoveWhere(IsExpired));
        }

        public IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            return Run(() => Store(key, Serialize(value), TypeName<T>(), absoluteExpiration));
        }

        public IObservable<T> GetObject<T>(string key)
        {
            return Run(() => Deserialize<T>(Find(key).Value));
        }

        public IObservable<IEnumerable<T>> GetAllObjects<T>()
        {
            return Run(() => Live()
                .Where(entry => entry.TypeName == TypeName<T>())
                .Select(entry => Deserialize<T>(entry.Value))
                .ToList()
                .AsEnumerable());
        }

        public IObservable<DateTimeOffset?> GetObjectCreatedAt<T>(string key)
        {
            return GetCreatedAt(key);
        }

        public IObservable<Unit> InvalidateObject<T>(string key)
        {
            return Invalidate(key);
        }

        public IObservable<Unit> InvalidateAllObjects<T>()
        {
            return Run(() => RemoveWhere(entry => entry.TypeName == TypeName<T>()));
        }

        /// <summary>
        /// Runs the work at once, whether or not anyone subscribes, and replays its outcome.
        /// </summary>
        private IObservable<TResult> Run<TResult>(Func<TResult> work)
        {
            // The work runs synchronously on the calling thread under a lock on _entries, where
            // the library queues its database work for a background thread.
            try
            {
                lock (_entries)
                {
                    return Observable.Return(work());
                }
            }
            catch (Exception e)
            {
                return Observable.Throw<TResult>(e);
            }
        }

        private Unit Store(string key, byte[] data, string typeName, DateTimeOffset? expiration)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var entry = new Entry
            {
                Key = key,
                TypeName = typeName,
                Value = data,
                CreatedAt = DateTimeOffset.Now,
                ExpiresAt = expiration
            };
            var path = PathOf(key);
            var temporary = path + ".tmp";
            // The entry is written to a temporary file and then moved over the old one, so a crash
            // mid-write leaves the previous file intact.
            File.WriteAllText(temporary, JsonConvert.SerializeObject(entry));
            File.Move(temporary, path, true);
            _entries[key] = entry;
            return Unit.Default;
        }

        private Entry TryFind(string key)
        {
            return key != null && _entries.TryGetValue(key, out var entry) && !IsExpired(entry) ? entry : null;
        }

        private Entry Find(string key)
        {
            return TryFind(key) ?? throw new KeyNotFoundException($"The given key '{key}' was not present in the cache.");
        }

        private IEnumerable<Entry> Live()
        {
            return _entries.Values.Where(entry => !IsExpired(entry));
        }

        private Unit Remove(string key)
        {
            if (key != null && _entries.Remove(key))
            {
                File.Delete(PathOf(key));
            }

            return Unit.Default;
        }

        private Unit RemoveWhere(Func<Entry, bool> predicate)
        {
            foreach (var key in _entries.Values.Where(predicate).Select(entry => entry.Key).ToList())
            {
                Remove(key);
            }

            return Unit.Default;
        }

        /// <summary>
        /// Measured against DateTimeOffset.Now rather than the library's scheduler clock, so a test
        /// scheduler cannot move expiry.
        /// </summary>
        private static bool IsExpired(Entry entry)
        {
            return entry.ExpiresAt.HasValue && entry.ExpiresAt.Value <= DateTimeOffset.Now;
        }

        private string PathOf(string key)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            return Path.Combine(_folder, Convert.ToHexString(hash) + ".json");
        }

        private static string TypeName<T>()
        {
            return typeof(T).FullName;
        }

        /// <summary>
        /// The value itself is stored as plain JSON and reads back as the type it is asked for
        /// (a route stored as its overview reads back as the overview); only a member holding a
        /// subtype of its declared type names that type.
        /// </summary>
        private static byte[] Serialize<T>(T value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, ObjectSettings));
        }

        private static T Deserialize<T>(byte[] data)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data), ObjectSettings);
        }

        private class Entry
        {
            public string Key { get; set; }
            public string TypeName { get; set; }
            public byte[] Value { get; set; }
            public DateTimeOffset CreatedAt { get; set; }
            public DateTimeOffset? ExpiresAt { get; set; }
        }
    }
}
