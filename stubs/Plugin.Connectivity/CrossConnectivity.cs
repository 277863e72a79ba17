// Stand-in for Plugin.Connectivity: tells the truth about this machine. IsConnected looks at the
// network interfaces, IsRemoteReachable makes a real TCP connection attempt, and
// ConnectivityChanged follows the machine's network change notifications.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation : IConnectivity
    {
        private bool _lastConnected;

        public ConnectivityImplementation()
        {
            _lastConnected = IsConnected;
            NetworkChange.NetworkAddressChanged += (sender, args) => OnNetworkChange();
            NetworkChange.NetworkAvailabilityChanged += (sender, args) => OnNetworkChange();
        }

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// True while an interface other than loopback is up.
        /// </summary>
        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(network =>
            network.OperationalStatus == OperationalStatus.Up
            && network.NetworkInterfaceType != NetworkInterfaceType.Loopback);

        /// <summary>
        /// Host may be a plain host name or a URL; a URL that states its own port is tried on that
        /// port, otherwise on the given one.
        /// </summary>
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
            {
                host = uri.Host;
                port = uri.IsDefaultPort ? port : uri.Port;
            }

            using (var client = new TcpClient())
            using (var timeout = new CancellationTokenSource(msTimeout))
            {
                try
                {
                    await client.ConnectAsync(host, port, timeout.Token);
                    return true;
                }
                catch (Exception e) when (e is SocketException || e is OperationCanceledException)
                {
                    return false;
                }
            }
        }

        private void OnNetworkChange()
        {
            var connected = IsConnected;
            if (connected == _lastConnected)
            {
                return;
            }

            _lastConnected = connected;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
        }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);

        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
