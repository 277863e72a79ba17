/*
 * REST contract that fetches and updates available routes, emitting a list of route descriptions;
 * the cancellation token is optional.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Courier.Services.Rest.Interfaces
{
    public interface IAvailableRoutesService
    {
        IObservable<List<RouteDescription>> FetchAndUpdateRoutes(
            CancellationToken cancellationToken = default);
    }
}
