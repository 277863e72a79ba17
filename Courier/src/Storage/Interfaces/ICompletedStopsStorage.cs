using Courier.Models;

namespace Courier.Storage.Interfaces
{
    /// <summary>
    /// Keeps the completed stops that wait to be uploaded.
    /// </summary>
    public interface ICompletedStopsStorage : IMultiItemStorage<CompletedStop>
    {
    }
}
