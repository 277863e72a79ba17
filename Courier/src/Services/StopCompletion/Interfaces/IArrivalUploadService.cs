/*
 * Uploads a batch of arrivals and emits a list of arrivals; cancellation is through an optional
 * token.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface IArrivalUploadService
    {
        IObservable<List<Arrival>> Upload(IEnumerable<Arrival> arrivalsToUpload, CancellationToken cancellationToken = default);
    }
}
