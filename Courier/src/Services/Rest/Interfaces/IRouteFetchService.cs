/*
 * Fetches a single route by its id and company id; cancellation is through an optional token.
 */
using Courier.Models;
using System;
using System.Threading;

namespace Courier.Services.Rest.Interfaces
{
    public interface IRouteFetchService
    {
        IObservable<Route> FetchRoute(
            string id,
            string companyId,
            CancellationToken cancellationToken = default);
    }
}
