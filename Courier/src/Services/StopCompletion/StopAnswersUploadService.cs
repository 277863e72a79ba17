/*
 * Uploads stop answers by handing them to the shared completion upload service, with changing the
 * answers on the server as the send step.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading;
using Courier.Models;
using Courier.Services.Rest.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Splat;

namespace Courier.Services.StopCompletion
{
    public class StopAnswersUploadService : IStopAnswersUploadService
    {
        private readonly ICompletionUploadService _completionUploadService;
        private readonly IAnswersService _answersService;

        public StopAnswersUploadService(ICompletionUploadService completionUploadService = null, IAnswersService answersService = null)
        {
            _completionUploadService = completionUploadService ?? Locator.Current.GetService<ICompletionUploadService>();
            _answersService = answersService ?? Locator.Current.GetService<IAnswersService>();
        }

        /// <summary>
        /// onFileUploaded and the token are passed on unchanged, and the answers service does the
        /// sending for each call the completion upload service makes. The list that comes back is
        /// what the completion upload service reports as uploaded. The uploader uses it to mark
        /// answers.
        /// </summary>
        public IObservable<List<StopAnswers>> Upload(
            IEnumerable<StopAnswers> answersToUpload,
            Func<StopAnswers, IObservable<Unit>> onFileUploaded,
            CancellationToken cancellationToken = default) =>
            _completionUploadService.Upload(
                answersToUpload,
                onFileUploaded,
                (answers, token) => _answersService.ChangeAnswers(answers, token),
                cancellationToken);
    }
}
