/*
 * Streams tour workload DTOs for a route and company. Implementations are IDisposable, so their
 * owner disposes them when finished.
 */
using Courier.Dto;
using System;

namespace Courier.Services.Rest.Interfaces
{
    public interface IServerSentEventsService : IDisposable
    {
        IObservable<TourWorkloadDto> GetRouteDetailsStream(string routeId, string companyId);
    }
}
