// Stand-in for Xamarin.Essentials' Connectivity: reports this machine's network state from its
// network interfaces and raises ConnectivityChanged when the machine reports a change.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        private static readonly object Gate = new object();
        private static EventHandler<ConnectivityChangedEventArgs> _changed;
        private static NetworkAccess _last;

        /// <summary>
        /// Internet when an interface other than loopback is up and has a gateway, Local when one
        /// is up without a gateway, None otherwise.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var up = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(network => network.OperationalStatus == OperationalStatus.Up
                                      && network.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .ToList();
                if (up.Any(network => network.GetIPProperties().GatewayAddresses.Count > 0))
                {
                    return NetworkAccess.Internet;
                }

                return up.Count > 0 ? NetworkAccess.Local : NetworkAccess.None;
            }
        }

        /// <summary>
        /// The machine's change notifications are followed only while someone listens.
        /// </summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                lock (Gate)
                {
                    if (_changed == null)
                    {
                        _last = NetworkAccess;
                        NetworkChange.NetworkAddressChanged += OnNetworkChange;
                    }

                    _changed += value;
                }
            }
            remove
            {
                lock (Gate)
                {
                    _changed -= value;
                    if (_changed == null)
                    {
                        NetworkChange.NetworkAddressChanged -= OnNetworkChange;
                    }
                }
            }
        }

        private static void OnNetworkChange(object sender, EventArgs args)
        {
            EventHandler<ConnectivityChangedEventArgs> changed;
            var access = NetworkAccess;
            lock (Gate)
            {
                if (access == _last)
                {
                    return;
                }

                _last = access;
                changed = _changed;
            }

            changed?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }
}
