/*
 * Single-item storage for a Route, with an observable getter.
 */
using Courier.Models;
using System;

namespace Courier.Storage.Interfaces
{
    public interface IRouteStorage : ISingleItemStorage<Route>
    {
        IObservable<Route> Get();
    }
}
