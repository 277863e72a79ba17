/*
 * Holds UploadableLocation records in an Akavache blob cache, one entry per location, keyed by
 * company, route, coordinates and UTC time. Save and Delete build the key with the invariant
 * culture, so the key for a given location does not depend on the device locale. GetAll and
 * DeleteAll select by type and need no key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Akavache;
using Courier.Models;
using Courier.Storage.Interfaces;

namespace Courier.Storage
{
    public class LocationsStorage : ILocationsStorage
    {
        private const string LocationKey = "Location";
        private readonly IBlobCache _blobCache;
        
        public LocationsStorage(IBlobCache blobCache = null)
        {
            _blobCache = blobCache ?? BlobCache.LocalMachine;
        }

        public IObservable<Unit> Save(UploadableLocation value) =>
            _blobCache.InsertObject(CreateInvariantCultureKey(value), value);

        public IObservable<IEnumerable<UploadableLocation>> GetAll() =>
            _blobCache.GetAllObjects<UploadableLocation>();

        public IObservable<Unit> DeleteAll() =>
            _blobCache.InvalidateAllObjects<UploadableLocation>();

        /// <summary>
        /// Keys are rebuilt from the values themselves, so each object passed must still carry the
        /// company, route, coordinates and time it was saved with.
        /// </summary>
        public IObservable<Unit> Delete(IEnumerable<UploadableLocation> values) =>
            _blobCache.InvalidateObjects<UploadableLocation>(values.Select(CreateInvariantCultureKey).ToList());
        
        /// <summary>
        /// Invariant formatting keeps a dot as the decimal separator: latitude 59.9 always becomes
        /// "59.9", never "59,9". This lets Delete reproduce exactly the keys that Save wrote.
        /// </summary>
        private static string CreateInvariantCultureKey(UploadableLocation value) =>
            $"{LocationKey}/{value.CompanyId}/{value.RouteId}/{value.DeviceLocation.Coordinates.Latitude.ToString(CultureInfo.InvariantCulture)}/{value.DeviceLocation.Coordinates.Longitude.ToString(CultureInfo.InvariantCulture)}/{value.DeviceLocation.LocationTimeUtc.ToString(CultureInfo.InvariantCulture)}";
        
        /// <summary>
        /// Same key shape, but formatted with the device culture, so on a comma-decimal locale 59.9
        /// becomes "59,9" and the key differs from the invariant one.
        /// </summary>
        private static string CreateCurrentCultureKey(UploadableLocation value) =>
            $"{LocationKey}/{value.CompanyId}/{value.RouteId}/{value.DeviceLocation.Coordinates.Latitude.ToString(CultureInfo.CurrentCulture)}/{value.DeviceLocation.Coordinates.Longitude.ToString(CultureInfo.CurrentCulture)}/{value.DeviceLocation.LocationTimeUtc.ToString(CultureInfo.CurrentCulture)}";
    }
}
