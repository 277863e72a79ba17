/*
 * Remembers per route and company that a popup was dismissed. Each record is kept for one day in
 * an Akavache blob cache under the key routeId/companyId.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Akavache;
using Courier.Models;
using Courier.Storage.Interfaces;
using static Akavache.JsonSerializationMixin;
using static Akavache.RelativeTimeMixin;

namespace Courier.Storage
{
    public class NotDrivingNotDrivingPopupDismissalStorage : INotDrivingPopupDismissalStorage
    {
        private static readonly TimeSpan DismissalExpiration = TimeSpan.FromDays(1);
        private readonly IBlobCache _blobCache;

        public NotDrivingNotDrivingPopupDismissalStorage(IBlobCache blobCache = null)
        {
            // Falls back to the app-wide local machine cache when no cache is injected.
            _blobCache = blobCache ?? BlobCache.LocalMachine;
        }

        public IObservable<Unit> Save(PopupDismissal value)
        {
            // Saving again under the same route and company replaces the record and restarts its
            // one-day expiry.
            return _blobCache.InsertObject(CreateKey(value), value, DismissalExpiration);
        }

        public IObservable<PopupDismissal> Get(string routeId, string companyId)
        {
            return _blobCache.GetObject<PopupDismissal>(CreateKey(routeId, companyId))
                             .Catch(( System.Collections.Generic.KeyNotFoundException _) => Observable.Return<PopupDismissal>(null));
        }

        private string CreateKey(PopupDismissal value)
        {
            return CreateKey(value.RouteId, value.CompanyId);
        }

        private string CreateKey(string routeId, string companyId)
        {
            return $"{routeId}/{companyId}";
        }
    }
}
