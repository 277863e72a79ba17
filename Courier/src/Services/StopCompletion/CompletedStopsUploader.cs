/*
 * Registers a step with the shared completion uploader: it selects the completed stops that are
 * ready to send, pairs each with its cached answers and uploads them. It then writes the answers
 * and the stops back to their caches marked uploaded. All cache reads and writes go through the
 * resources the uploader hands to the step.
 */
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Models;
using Courier.Services.StopCompletion.Interfaces;
using Splat;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Uploads the completed stops that are not uploaded yet, each with the answers of its first
    /// assignment, once the stop's arrival (if any) is uploaded. Stops and answers stay cached,
    /// marked uploaded, until the synchronisation removes them.
    /// </summary>
    public class CompletedStopsUploader : ICompletedStopsUploader
    {
        private readonly ICompletionUploader<CompletedStop> _uploader;
        private readonly ICompletedStopUploadService _completedStopUploadService;

        public CompletedStopsUploader(ICompletionUploader<CompletedStop> uploader, ICompletedStopUploadService completedStopUploadService = null)
        {
            _uploader = uploader;
            _completedStopUploadService = completedStopUploadService ?? Locator.Current.GetService<ICompletedStopUploadService>();
        }

        public void StartUpload() => _uploader.StartUpload((stops, resources, cancellationToken) =>
        {
            // The pattern "is not { Uploaded: false }" lets a stop through when it has no cached
            // arrival (null) or when its arrival is uploaded. It holds the stop back only while an
            // arrival exists that is not yet uploaded.
            var pending = stops
                .Where(stop => !stop.Uploaded)
                .Where(stop => resources.ArrivalsCachingService.Get(stop) is not { Uploaded: false })
                .Select(stop => new UploadableStop(stop, resources.StopAnswersCachingService.Get(stop)))
                .ToList();
            if (!pending.Any())
            {
                return Observable.Return(Unit.Default);
            }

            // For each uploaded stop, its answers are written before the stop itself, or only the
            // stop is written when it has no answers. CacheAll runs these writes in sequence and
            // emits once after all of them.
            return _completedStopUploadService
                .Upload(pending, stop => resources.StopAnswersCachingService.Cache(stop.StopAnswers), cancellationToken)
                .SelectMany(uploaded => ArrivalsUploader.CacheAll(uploaded.SelectMany(stop =>
                    stop.StopAnswers == null
                        ? new[] { resources.CompletedStopsCachingService.CacheCompletedStop(stop.CompletedStop.AsUploaded()) }
                        : new[]
                        {
                            resources.StopAnswersCachingService.Cache(stop.StopAnswers.AsUploaded()),
                            resources.CompletedStopsCachingService.CacheCompletedStop(stop.CompletedStop.AsUploaded())
                        })));
        });

        public void StopUpload() => _uploader.StopUpload();
    }
}
