// Stand-in for the Xam.Plugin.Connectivity package, written from its callers: the network is the device's
// (Xamarin.Essentials.Connectivity, which the console device switches on and off); its kinds are read from this
// machine's interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType
    {
        WiFi,
        Desktop
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }

        IEnumerable<ConnectionType> ConnectionTypes { get; }

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new MachineConnectivity();

        /// <summary>
        /// Connected while the device is online. Its connections are this machine's interfaces that are up: a
        /// wireless one counts as WiFi, every other one (the loopback that reaches local servers included) as Desktop.
        /// </summary>
        private class MachineConnectivity : IConnectivity
        {
            public bool IsConnected => Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;

            public IEnumerable<ConnectionType> ConnectionTypes
            {
                get
                {
                    if (!IsConnected)
                    {
                        return Enumerable.Empty<ConnectionType>();
                    }

                    NetworkInterface[] interfaces;
                    try
                    {
                        interfaces = NetworkInterface.GetAllNetworkInterfaces();
                    }
                    catch (NetworkInformationException)
                    {
                        return Enumerable.Empty<ConnectionType>();
                    }

                    return interfaces
                        .Where(i => i.OperationalStatus == OperationalStatus.Up || i.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        .Select(i => i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionType.WiFi : ConnectionType.Desktop)
                        .Distinct()
                        .ToList();
                }
            }

            /// <summary>
            /// Reachable when a TCP connection to the host opens within the timeout. The host may be
            /// a URL; a port written in it wins over the port argument.
            /// </summary>
            public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
            {
                if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
                {
                    host = uri.Host;
                    if (!uri.IsDefaultPort)
                    {
                        port = uri.Port;
                    }
                }

                using (var client = new TcpClient())
                {
                    try
                    {
                        var connect = client.ConnectAsync(host, port);
                        return await Task.WhenAny(connect, Task.Delay(msTimeout)) == connect && client.Connected;
                    }
                    catch (SocketException)
                    {
                        return false;
                    }
                }
            }
        }
    }
}
