/*
 * Paired calls that start and stop completed-stop uploading.
 */
namespace Courier.Services.StopCompletion.Interfaces
{
    public interface ICompletedStopsUploader
    {
        void StartUpload();

        void StopUpload();
    }
}
