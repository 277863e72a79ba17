/*
 * Streams the route and lets callers request it; the request completes with Unit.
 */
using Courier.Models;
using System;
using System.Reactive;

namespace Courier.Services.RouteServices.Interfaces
{
    public interface IRouteProvider
    {
        IObservable<Route> Route { get; }

        IObservable<Unit> RequestRoute();
    }
}
