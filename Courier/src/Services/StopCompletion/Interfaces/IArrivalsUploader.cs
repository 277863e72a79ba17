/*
 * Paired calls that start and stop arrival uploading.
 */
namespace Courier.Services.StopCompletion.Interfaces
{
    public interface IArrivalsUploader
    {
        void StartUpload();

        void StopUpload();
    }
}
