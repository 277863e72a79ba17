/*
 * Uploads items that are both IUploadable and IRouteGrouped through a caller-supplied batch
 * function, emitting a list of items.
 */
using Courier.Models.Interfaces;
using System;
using System.Collections.Generic;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface IUploadService
    {
        IObservable<List<TUploadable>> Upload<TUploadable>(
            IEnumerable<TUploadable> itemsToUpload,
            Func<IEnumerable<TUploadable>, IObservable<List<TUploadable>>> upload)
                where TUploadable : class, IUploadable, IRouteGrouped;
    }
}
