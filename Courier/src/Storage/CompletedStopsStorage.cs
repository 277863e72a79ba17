/*
 * Stores each CompletedStop as its own cache entry through MultiItemStorage, keyed by company,
 * route, stop and first assignment id.
 */
using System.Linq;
using Akavache;
using Courier.Models;
using Courier.Storage.Interfaces;

namespace Courier.Storage
{
    public class CompletedStopsStorage : MultiItemStorage<CompletedStop>, ICompletedStopsStorage
    {
        public CompletedStopsStorage(IBlobCache blobCache = null)
            : base(GenerateKey, blobCache)
        {
        }

        /// <summary>
        /// Only the first assignment id enters the key, so completions that differ only in later
        /// ids share one entry and the later save replaces the earlier one.
        /// </summary>
        private static string GenerateKey(CompletedStop completedStop)
            => $"{completedStop.CompanyId}/{completedStop.RouteId}/{completedStop.StopId}/{completedStop.AssignmentIds.FirstOrDefault()}";
    }
}
