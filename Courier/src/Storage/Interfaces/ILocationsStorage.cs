using Courier.Models;

namespace Courier.Storage.Interfaces
{
    /// <summary>
    /// Keeps the captured locations that wait to be uploaded.
    /// </summary>
    public interface ILocationsStorage : IMultiItemStorage<UploadableLocation>
    {
    }
}
