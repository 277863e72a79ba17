/*
 * Starts and stops the arrivals, completed stops and stop answers uploaders as one unit. Activate
 * and Deactivate call them in the same fixed order.
 */
using Courier.Services.Interfaces;
using Courier.Services.StopCompletion.Interfaces;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Starts and stops the three background uploads together.
    /// </summary>
    public class UploadManager : IUploadManager
    {
        private readonly IArrivalsUploader _arrivalsUploader;
        private readonly ICompletedStopsUploader _completedStopsUploader;
        private readonly IStopAnswersUploader _stopAnswersUploader;

        public UploadManager(
            IArrivalsUploader arrivalsUploader,
            ICompletedStopsUploader completedStopsUploader,
            IStopAnswersUploader stopAnswersUploader)
        {
            _arrivalsUploader = arrivalsUploader;
            _completedStopsUploader = completedStopsUploader;
            _stopAnswersUploader = stopAnswersUploader;
        }

        /// <summary>
        /// Each uploader runs its own loop, so the three uploads go on independently once they are
        /// started.
        /// </summary>
        public void Activate()
        {
            _arrivalsUploader.StartUpload();
            _completedStopsUploader.StartUpload();
            _stopAnswersUploader.StartUpload();
        }

        /// <summary>
        /// The uploaders are stopped in the same order they were started. For an uploader built on
        /// the completion uploader, stopping also cancels a round in flight.
        /// </summary>
        public void Deactivate()
        {
            _arrivalsUploader.StopUpload();
            _completedStopsUploader.StopUpload();
            _stopAnswersUploader.StopUpload();
        }
    }
}
