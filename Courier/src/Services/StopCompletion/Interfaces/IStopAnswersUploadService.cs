/*
 * Uploads stop answers with a per-item onFileUploaded step and emits a list of stop answers; the
 * token is optional.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface IStopAnswersUploadService
    {
        IObservable<List<StopAnswers>> Upload(IEnumerable<StopAnswers> answersToUpload,
            Func<StopAnswers, IObservable<Unit>> onFileUploaded,
            CancellationToken cancellationToken = default);
    }
}
