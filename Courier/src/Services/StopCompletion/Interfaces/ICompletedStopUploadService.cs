/*
 * Uploads completed stops with a per-stop onFileUploaded observable step and emits a list of
 * uploadable stops; the token is optional.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface ICompletedStopUploadService
    {
        IObservable<List<UploadableStop>> Upload(IEnumerable<UploadableStop> stopsToUpload,
            Func<UploadableStop, IObservable<Unit>> onFileUploaded,
            CancellationToken cancellationToken = default);
    }
}
