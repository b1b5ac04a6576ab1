// Stand-in for the Xam.Plugin.Connectivity package: network state read from this machine's interfaces, written from its callers.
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
        Cellular,
        WiFi,
        Desktop,
        Wimax,
        Other,
        Bluetooth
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
        /// Connected while an interface is up; a wireless interface counts as WiFi, every other one
        /// (the loopback that reaches local servers included) as Desktop.
        /// </summary>
        private class MachineConnectivity : IConnectivity
        {
            public bool IsConnected => ConnectionTypes.Any();

            public IEnumerable<ConnectionType> ConnectionTypes
            {
                get
                {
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
