/*
 * Exposes the current Xamarin.Essentials network access level and an observable that reports each
 * change to it.
 */
using System;
using Xamarin.Essentials;

namespace Courier.Services.Interfaces
{
    public interface IConnectivityService
    {
        IObservable<NetworkAccess> NetworkAccessChanged { get; }

        public NetworkAccess NetworkAccess { get;}

    }
}
