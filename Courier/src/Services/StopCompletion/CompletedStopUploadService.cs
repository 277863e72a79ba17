/*
 * Uploads completed stops through the generic completion upload service, supplying the final step
 * that hands the ready stops to the assignment service's CompleteAssignments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading;
using Courier.Models;
using Courier.Services.Rest.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Splat;

namespace Courier.Services.StopCompletion
{
    public class CompletedStopUploadService : ICompletedStopUploadService
    {
        private readonly ICompletionUploadService _completionUploadService;
        private readonly IAssignmentService _assignmentService;

        public CompletedStopUploadService(ICompletionUploadService completionUploadService = null, IAssignmentService assignmentService = null)
        {
            _completionUploadService = completionUploadService ?? Locator.Current.GetService<ICompletionUploadService>();
            _assignmentService = assignmentService ?? Locator.Current.GetService<IAssignmentService>();
        }

        /// <summary>
        /// onFileUploaded is passed straight through, so the caller decides how a stop is stored
        /// once its files went up. Only the stops that reach the final step go to the assignment
        /// service, together with the token the completion upload service passes on, and that
        /// call's list becomes the result.
        /// </summary>
        public IObservable<List<UploadableStop>> Upload(
            IEnumerable<UploadableStop> stopsToUpload,
            Func<UploadableStop, IObservable<Unit>> onFileUploaded,
            CancellationToken cancellationToken = default) =>
            _completionUploadService.Upload(
                stopsToUpload,
                onFileUploaded,
                (stops, token) => _assignmentService.CompleteAssignments(stops.ToList(), token),
                cancellationToken);
    }
}
