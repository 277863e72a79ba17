/*
 * Sends arrivals to the server by handing them to the generic upload service together with a
 * callback that posts a batch through the arrival service.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Courier.Models;
using Courier.Services.Rest.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Splat;

namespace Courier.Services.StopCompletion
{
    public class ArrivalsUploadService : IArrivalUploadService
    {
        private readonly IUploadService _uploadService;
        private readonly IArrivalService _arrivalService;

        public ArrivalsUploadService(IUploadService uploadService = null, IArrivalService arrivalService = null)
        {
            _uploadService = uploadService ?? Locator.Current.GetService<IUploadService>();
            _arrivalService = arrivalService ?? Locator.Current.GetService<IArrivalService>();
        }

        /// <summary>
        /// The callback captures the caller's cancellation token, so each batch the upload service
        /// passes in is sent with it; the emitted list is whatever the upload service yields.
        /// </summary>
        public IObservable<List<Arrival>> Upload(IEnumerable<Arrival> arrivalsToUpload, CancellationToken cancellationToken = default) =>
            _uploadService.Upload(arrivalsToUpload, arrivals => _arrivalService.Arrive(arrivals, cancellationToken));
    }
}
