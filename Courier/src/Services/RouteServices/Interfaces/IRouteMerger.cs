/*
 * Merges an incoming route stream into a resulting route stream.
 */
using Courier.Models;
using System;

namespace Courier.Services.RouteServices.Interfaces
{
    public interface IRouteMerger
    {
        IObservable<Route> Merge(IObservable<Route> routeAsync);
    }
}
