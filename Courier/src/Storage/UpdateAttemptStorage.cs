/*
 * Keeps a version code and a version name in the blob cache under two separate keys, each expiring
 * one day after its own save.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Akavache;
using static Akavache.JsonSerializationMixin;
using static Akavache.RelativeTimeMixin;

namespace Courier.Storage
{
    public class UpdateAttemptStorage : Storage.Interfaces.IUpdateAttemptStorage
    {
        private const string VersionCodeKey = "UpdateDismissal/VersionCode";
        private const string VersionNameKey = "UpdateDismissal/VersionName";
        private static readonly TimeSpan Expiration = TimeSpan.FromDays(1);
        private readonly IBlobCache _blobCache;

        public UpdateAttemptStorage(IBlobCache blobCache = null)
        {
            _blobCache = blobCache ?? BlobCache.LocalMachine;
        }

        public IObservable<Unit> SaveVersionCode(int? versionCode)
        {
            // The two values expire independently, so one may be gone while the other is still
            // present.
            return _blobCache.InsertObject(VersionCodeKey, versionCode, Expiration);
        }

        public IObservable<int?> GetVersionCode()
        {
            // Any failure, including a missing entry, reads as null, so a stored null and no entry
            // look the same.
            return _blobCache.GetObject<int?>(VersionCodeKey).Catch(( Exception _ ) => Observable.Return<int?>(null));
        }

        public IObservable<Unit> SaveVersionName(string versionName)
        {
            return _blobCache.InsertObject(VersionNameKey, versionName, Expiration);
        }

        public IObservable<string> GetVersionName()
        {
            return _blobCache.GetObject<string>(VersionNameKey).Catch(( Exception _ ) => Observable.Return<string>(null));
        }
    }
}
