/*
 * Provides the last known device location as an observable.
 */
using Courier.Models;
using System;

namespace Courier.Services.Location.Interfaces
{
    public interface ILastLocationAware
    {
        IObservable<DeviceLocation> GetLastKnownLocation();
    }
}
