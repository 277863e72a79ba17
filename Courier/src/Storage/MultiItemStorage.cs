/*
 * Generic base for keeping many items of one type as separate Akavache cache entries. Each key
 * comes from a function supplied by the derived class. The constructor is protected, so the class
 * is used only through subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Akavache;
using Courier.Storage.Interfaces;

namespace Courier.Storage
{
    public class MultiItemStorage<T> : IMultiItemStorage<T>
    {
        private readonly System.Func<T, string> _createKey;
        private readonly IBlobCache _blobCache;
        
        protected MultiItemStorage(System.Func<T, string> createKey, IBlobCache blobCache = null)
        {
            _createKey = createKey;
            _blobCache = blobCache ?? BlobCache.LocalMachine;
        }

        public IObservable<Unit> Save(T value) =>
            _blobCache.InsertObject(_createKey(value), value);

        /// <summary>
        /// GetAll and DeleteAll select by type T, not by key, so they cover every cached T whatever
        /// its key.
        /// </summary>
        public IObservable<IEnumerable<T>> GetAll() =>
            _blobCache.GetAllObjects<T>();

        public IObservable<Unit> DeleteAll() =>
            _blobCache.InvalidateAllObjects<T>();

        /// <summary>
        /// Keys are recomputed with the same function, so each item must produce the key it was
        /// saved under.
        /// </summary>
        public IObservable<Unit> Delete(IEnumerable<T> values) =>
            _blobCache.InvalidateObjects<T>(values.Select(_createKey).ToList());
    }
}
