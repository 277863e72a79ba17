/*
 * Exposes the device's current network access and a stream of its changes, built on
 * Xamarin.Essentials connectivity events.
 */
using System;
using System.Reactive.Linq;
using Courier.Services.Interfaces;
using Xamarin.Essentials;

namespace Courier.Services
{
    public class ConnectivityService : IConnectivityService
    {
        public ConnectivityService()
        {
            NetworkAccessChanged = Observable.FromEventPattern<ConnectivityChangedEventArgs>(
                                                      x => Connectivity.ConnectivityChanged += x,
                                                      x => Connectivity.ConnectivityChanged -= x)
                                             .Select(x => x.EventArgs.NetworkAccess)
                                             .Publish()
                                             .RefCount();
        }

        public IObservable<NetworkAccess> NetworkAccessChanged { get; }
        
        public NetworkAccess NetworkAccess => Connectivity.NetworkAccess;
    }
}
