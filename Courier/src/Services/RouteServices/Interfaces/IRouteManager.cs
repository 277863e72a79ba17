/*
 * Aggregate contract combining route provision, stop completion, location streaming and route
 * start, plus an observable driving flag.
 */
using Courier.Services.Location.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using System;

namespace Courier.Services.RouteServices.Interfaces
{
    public interface IRouteManager :
        IRouteProvider,
        IStopCompletionManager,
        ILocationProvider,
        IRouteStartManager
    {
        IObservable<bool> IsDriving { get; }
    }
}
