/*
 * Splits items into already uploaded and pending, and sends only the pending ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Courier.Models.Interfaces;
using Courier.Services.StopCompletion.Interfaces;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Sends only what is not uploaded yet; what already is counts as uploaded without a request.
    /// </summary>
    public class UploadService : IUploadService
    {
        public IObservable<List<TUploadable>> Upload<TUploadable>(
            IEnumerable<TUploadable> itemsToUpload,
            Func<IEnumerable<TUploadable>, IObservable<List<TUploadable>>> upload)
            where TUploadable : class, IUploadable, IRouteGrouped
        {
            // The input is read into a list once, so a lazy sequence is not enumerated again for
            // each filter.
            var items = itemsToUpload.ToList();
            var uploaded = items.Where(item => item.Uploaded).ToList();
            var pending = items.Where(item => !item.Uploaded).ToList();
            // Example: A is uploaded, B and C are pending, and the upload returns [B], so the
            // result is [A, B]. Empty input, or input where everything is uploaded, returns the
            // uploaded list without calling upload.
            return pending.Any()
                ? upload(pending).Select(result => uploaded.Concat(result).ToList())
                : Observable.Return(uploaded);
        }
    }
}
