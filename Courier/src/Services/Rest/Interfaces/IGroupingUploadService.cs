/*
 * Uploads IRouteGrouped items through a caller-supplied call. The call receives two string keys
 * and a list of items, and emits a list of items.
 */
using Courier.Models.Interfaces;
using System;
using System.Collections.Generic;

namespace Courier.Services.Rest.Interfaces
{
    public interface IGroupingUploadService
    {
        IObservable<List<TUploadable>> Upload<TUploadable>(
            IEnumerable<TUploadable> uploadables,
            Func<string, string, List<TUploadable>, IObservable<List<TUploadable>>> call)
                where TUploadable : IRouteGrouped;
    }
}
