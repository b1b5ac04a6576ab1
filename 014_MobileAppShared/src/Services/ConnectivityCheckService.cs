/*
 * Treats the device as connected when Xamarin.Essentials reports full or constrained internet
 * access, and as offline for any other network state.
 */
using CYVETO.Api.ApiClient;
using Xamarin.Essentials;

namespace MobileApp.Shared.Services
{
    public class ConnectivityCheckService : IConnectivityCheckService
    {
        public bool HasConnectivity => Connectivity.NetworkAccess == NetworkAccess.Internet ||
                                       Connectivity.NetworkAccess == NetworkAccess.ConstrainedInternet;
    }
}
