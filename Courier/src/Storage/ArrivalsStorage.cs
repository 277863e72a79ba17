/*
 * Stores each Arrival as its own cache entry through MultiItemStorage, keyed by company, route and
 * stop.
 */
using Akavache;
using Courier.Models;
using Courier.Storage.Interfaces;

namespace Courier.Storage
{
    public class ArrivalsStorage : MultiItemStorage<Arrival>, IArrivalsStorage
    {
        private const string Arrival = nameof(Arrival);

        public ArrivalsStorage(IBlobCache blobCache = null)
            : base(GenerateKey, blobCache)
        {
        }

        /// <summary>
        /// Example key: "Arrival/7/12/3". A second arrival for the same company, route and stop
        /// overwrites the first.
        /// </summary>
        private static string GenerateKey(Arrival arrival)
            => $"{Arrival}/{arrival.CompanyId}/{arrival.RouteId}/{arrival.StopId}";
    }
}
