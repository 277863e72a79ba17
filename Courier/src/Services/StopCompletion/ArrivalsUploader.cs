/*
 * Registers a step with the shared completion uploader: it picks the arrivals not yet uploaded,
 * sends them, and writes each returned arrival back to the arrivals cache marked uploaded.
 * CacheAll is also used by the completed-stops uploader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Models;
using Courier.Services.StopCompletion.Interfaces;
using Splat;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Uploads the arrivals that are not uploaded yet and keeps them, marked uploaded, until the
    /// synchronisation removes them.
    /// </summary>
    public class ArrivalsUploader : IArrivalsUploader
    {
        private readonly ICompletionUploader<Arrival> _uploader;
        private readonly IArrivalUploadService _arrivalUploadService;

        public ArrivalsUploader(ICompletionUploader<Arrival> uploader, IArrivalUploadService arrivalUploadService = null)
        {
            _uploader = uploader;
            _arrivalUploadService = arrivalUploadService ?? Locator.Current.GetService<IArrivalUploadService>();
        }

        public void StartUpload() => _uploader.StartUpload((arrivals, resources, cancellationToken) =>
        {
            var pending = arrivals.Where(arrival => !arrival.Uploaded).ToList();
            // With nothing pending, the step completes with one Unit and never calls the server.
            if (!pending.Any())
            {
                return Observable.Return(Unit.Default);
            }

            return _arrivalUploadService.Upload(pending, cancellationToken)
                .SelectMany(uploaded => CacheAll(uploaded.Select(arrival => resources.ArrivalsCachingService.Cache(arrival.AsUploaded()))));
        });

        public void StopUpload() => _uploader.StopUpload();

        /// <summary>
        /// Concat subscribes the caching calls one after another, and ToList waits until all
        /// complete before emitting one Unit; with no calls it still emits one Unit, because ToList
        /// emits an empty list.
        /// </summary>
        internal static IObservable<Unit> CacheAll(IEnumerable<IObservable<Unit>> caching) =>
            caching.Concat().ToList().Select(_ => Unit.Default);
    }
}
