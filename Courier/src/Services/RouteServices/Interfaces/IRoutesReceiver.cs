/*
 * Exposes an observable stream of received routes.
 */
using Courier.Models;
using System;

namespace Courier.Services.RouteServices.Interfaces
{
    public interface IRoutesReceiver
    {
        IObservable<Route> Route { get; }
    }
}
