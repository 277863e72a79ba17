namespace Courier.Models.Interfaces
{
    /// <summary>
    /// Something cached until the server has it.
    /// </summary>
    public interface IUploadable
    {
        /// <summary>
        /// Whether the server already has it; it then only waits to be removed from the cache.
        /// </summary>
        bool Uploaded { get; }
    }
}
