/*
 * Keeps a single Answers object in an Akavache blob cache under one fixed key. It uses the
 * local-machine cache when no cache is injected. Get turns a missing entry into a null result
 * instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Akavache;
using Courier.Models;
using Courier.Storage.Interfaces;

namespace Courier.Storage
{
    public class AnswersStorage : IAnswersStorage
    {
        /// <summary>
        /// The class name serves as the key, so every instance reads and writes the same entry and
        /// each Save replaces the previous answers.
        /// </summary>
        private const string Key = nameof(AnswersStorage);
        private readonly IBlobCache _blobCache;

        public AnswersStorage(IBlobCache blobCache = null)
        {
            _blobCache = blobCache ?? BlobCache.LocalMachine;
        }

        public IObservable<Unit> Save(Answers value) =>
            _blobCache.InsertObject(Key, value);

        public IObservable<Unit> Delete() =>
            _blobCache.InvalidateObject<Answers>(Key);

        /// <summary>
        /// A KeyNotFoundException becomes a single null value, so callers must check for null
        /// rather than handle an error.
        /// </summary>
        public IObservable<Answers> Get() => _blobCache.GetObject<Answers>(Key).Catch((KeyNotFoundException _) => Observable.Return<Answers>(null));
    }
}
