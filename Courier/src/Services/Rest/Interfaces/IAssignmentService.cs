/*
 * REST contract that completes the assignments of the given uploadable stops and emits a list of
 * uploadable stops; the cancellation token is optional.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Courier.Services.Rest.Interfaces
{
    public interface IAssignmentService
    {
        IObservable<List<UploadableStop>> CompleteAssignments(
            List<UploadableStop> uploadableStops,
            CancellationToken cancellationToken = default);
    }
}
