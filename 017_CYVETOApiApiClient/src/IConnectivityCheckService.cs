/*
 * RestClient throws NoConnectivityException before sending a request when HasConnectivity is
 * false.
 */
namespace CYVETO.Api.ApiClient
{
  public interface IConnectivityCheckService
  {
    bool HasConnectivity { get; }
  }
}
