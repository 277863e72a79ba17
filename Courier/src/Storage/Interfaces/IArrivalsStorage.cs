using Courier.Models;

namespace Courier.Storage.Interfaces
{
    /// <summary>
    /// Keeps the arrivals that wait to be uploaded.
    /// </summary>
    public interface IArrivalsStorage : IMultiItemStorage<Arrival>
    {
    }
}
