/*
 * Starts uploading with a caller-supplied function over items, completion resources and a
 * cancellation token, and StopUpload ends it; TUpload is covariant.
 */
using Courier.Models;
using System;
using System.Collections.Generic;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface ICompletionUploader<out TUpload>
    {
        void StartUpload(Func<IEnumerable<TUpload>, CompletionResources, System.Threading.CancellationToken, IObservable<System.Reactive.Unit>> upload);

        void StopUpload();
    }
}
