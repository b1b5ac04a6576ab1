// Stand-in for Mono.Android's connectivity manager: the stand-in device is on this machine's network.
namespace Android.Net
{
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? new NetworkInfo() : null;
        public Network ActiveNetwork => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? new Network() : null;
    }

    public class Network : Java.Lang.Object
    {
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object { }
}
