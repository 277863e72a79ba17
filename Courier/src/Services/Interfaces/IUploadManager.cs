/*
 * Lifecycle contract with paired Activate and Deactivate methods, neither taking arguments nor
 * returning results.
 */
namespace Courier.Services.Interfaces
{
    public interface IUploadManager
    {
        void Activate();

        void Deactivate();
    }
}
