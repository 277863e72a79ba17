/*
 * Builds an upload manager from three typed completion uploaders, for arrivals, completed stops
 * and stop answers. Each uploader takes its own resource from the caller's gate and also receives
 * the gate itself. Every call builds a new set of uploaders around the gate it is given.
 */
using Courier.Factory.Service.Interfaces;
using Courier.Services;
using Courier.Services.Interfaces;
using Courier.Services.StopCompletion;
using Courier.Services.StopCompletion.Interfaces;

namespace Courier.Factory.Service
{
    public class UploadManagerFactory : IUploadManagerFactory
    {
        public IUploadManager Create(ICompletionResourcesGate completionResourcesGate)
        {
            // Each typed uploader is wrapped in its specific uploader before being handed to the
            // manager.
            var arrivalsUploader = new CompletionUploader<Models.Arrival>(completionResourcesGate.Arrivals, completionResourcesGate);
            var stopsUploader = new CompletionUploader<Models.CompletedStop>(completionResourcesGate.CompletedStops, completionResourcesGate);
            var stopAnswersUploader = new CompletionUploader<Models.StopAnswers>(completionResourcesGate.StopAnswers, completionResourcesGate);

            return new UploadManager(
                new ArrivalsUploader(arrivalsUploader),
                new CompletedStopsUploader(stopsUploader),
                new StopAnswersUploader(stopAnswersUploader));
        }
    }
}
