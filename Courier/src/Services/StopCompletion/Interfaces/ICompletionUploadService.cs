/*
 * Generic completion upload for ICompletionUploadable items. The caller supplies both the per-item
 * onFileUploaded step and the batch upload function that takes items and a token, and the result
 * is emitted as a list of items.
 */
using Courier.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface ICompletionUploadService
    {
        IObservable<List<TUploadable>> Upload<TUploadable>(
            IEnumerable<TUploadable> itemsToUpload,
            Func<TUploadable, IObservable<Unit>> onFileUploaded,
            Func<IEnumerable<TUploadable>, CancellationToken, IObservable<List<TUploadable>>> upload,
                CancellationToken cancellationToken = default)
                where TUploadable : class, ICompletionUploadable;
    }
}
