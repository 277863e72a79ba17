/*
 * Location tracking: start and stop tracking, receive fixes and errors through events, and read
 * the last known location synchronously or asynchronously.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Plugin.Location;
using Evrinor.Core.Models;

namespace Evrinor.Core.Interfaces
{
    public interface ILocationWatcherWrapper
    {
        event EventHandler<MvxGeoLocation> OnLocation;
        event EventHandler<MvxLocationError> OnError;
        void StartTracking();
        void StopTracking();
        Task<GeoLocation> GetLastKnownLocationAsync();
        GeoLocation GetLastKnownLocation();
    }
}
