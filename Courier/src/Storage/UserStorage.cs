/*
 * Persists one user object under a fixed key with no expiry, so each save replaces the last.
 */
using System;
using System.Reactive;
using Akavache;
using Courier.Models;
using Courier.Storage.Interfaces;
using static Akavache.JsonSerializationMixin;

namespace Courier.Storage
{
    public class UserStorage : IUserStorage
    {
        private const string UserStorageKey = "UserStorageKey";
        private readonly IBlobCache _blobCache;

        public UserStorage(IBlobCache blobCache = null)
        {
            _blobCache = blobCache ?? BlobCache.LocalMachine;
        }

        public IObservable<Unit> Save(User value)
        {
            return _blobCache.InsertObject(UserStorageKey, value);
        }

        public IObservable<User> Get()
        {
            // There is no null fallback here, so a missing user reaches the subscriber as an
            // error.
            return _blobCache.GetObject<User>(UserStorageKey);
        }

        public IObservable<Unit> Delete()
        {
            return _blobCache.InvalidateObject<User>(UserStorageKey);
        }
    }
}
