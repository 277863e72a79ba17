/*
 * REST contract that posts a batch of arrivals and emits a list of arrivals; cancellation is
 * through an optional token.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Courier.Services.Rest.Interfaces
{
    public interface IArrivalService
    {
        IObservable<List<Arrival>> Arrive(IEnumerable<Arrival> arrivals, CancellationToken cancellationToken = default);
    }
}
