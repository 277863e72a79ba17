/*
 * Stores stop answers through the shared multi-item storage, keyed by company, route, stop and
 * assignment ids.
 */
using Akavache;
using Courier.Models;
using Courier.Storage.Interfaces;

namespace Courier.Storage
{
    public class StopAnswersStorage : MultiItemStorage<StopAnswers>, IStopAnswersStorage
    {
        private const string StopAnswersKey = "StopAnswers";

        public StopAnswersStorage(IBlobCache blobCache = null)
            : base((model) => GenerateKey(model), blobCache)
        {
        }

        private static string GenerateKey(StopAnswers stopAnswers)
        {
            return $"{StopAnswersKey}/{stopAnswers.CompanyId}/{stopAnswers.RouteId}/{stopAnswers.StopId}/{stopAnswers.AssignmentId}";
        }
    }
}
