/*
 * Streams device locations as an observable for subscribers.
 */
using Courier.Models;
using System;

namespace Courier.Services.Location.Interfaces
{
    public interface ILocationProvider
    {
        IObservable<DeviceLocation> Locations { get; }
    }
}
