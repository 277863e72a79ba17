/*
 * Paired calls that start and stop stop-answer uploading.
 */
namespace Courier.Services.StopCompletion.Interfaces
{
    public interface IStopAnswersUploader
    {
        void StartUpload();

        void StopUpload();
    }
}
