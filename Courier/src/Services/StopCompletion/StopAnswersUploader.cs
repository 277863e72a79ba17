/*
 * Plugs an answers-specific round into the generic completion uploader. Each round takes the
 * answers not yet uploaded and sends only those whose completed stop is missing from the cache or
 * already uploaded. It then re-caches each answer set reported as uploaded in its uploaded form.
 * That cache write changes the answers stream, which triggers another round.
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
    /// Uploads answers changed after their stop's completion: answers whose completed stop is
    /// already uploaded or no longer cached. Answers of a stop still waiting go up with that stop.
    /// </summary>
    public class StopAnswersUploader : IStopAnswersUploader
    {
        private readonly ICompletionUploader<StopAnswers> _uploader;
        private readonly IStopAnswersUploadService _stopAnswersUploadService;

        public StopAnswersUploader(ICompletionUploader<StopAnswers> uploader, IStopAnswersUploadService stopAnswersUploadService = null)
        {
            _uploader = uploader;
            _stopAnswersUploadService = stopAnswersUploadService ?? Locator.Current.GetService<IStopAnswersUploadService>();
        }

        public void StartUpload() => _uploader.StartUpload((stopAnswers, resources, cancellationToken) =>
        {
            var pending = stopAnswers
                .Where(answers => !answers.Uploaded)
                .Where(answers => resources.CompletedStopsCachingService.Get(answers) is not { Uploaded: false })
                .ToList();
            if (!pending.Any())
            {
                // A round ends at its first value, so an empty round still emits one Unit instead
                // of nothing.
                return Observable.Return(Unit.Default);
            }

            // Cache is passed as the per-item callback, so intermediate states are stored while
            // the upload runs. Afterwards every uploaded set is cached again, marked uploaded, and
            // the writes are combined through ArrivalsUploader.CacheAll.
            return _stopAnswersUploadService
                .Upload(pending, resources.StopAnswersCachingService.Cache, cancellationToken)
                .SelectMany(uploaded => ArrivalsUploader.CacheAll(
                    uploaded.Select(answers => resources.StopAnswersCachingService.Cache(answers.AsUploaded()))));
        });

        public void StopUpload() => _uploader.StopUpload();
    }
}
