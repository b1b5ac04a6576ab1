/*
 * Supplies the bearer token and the X-Correlation-Id value that ApiClient sends.
 */
namespace CYVETO.Api.ApiClient
{
  public interface ISessionContext
  {
    string ApiAccessToken { get; }
    string SessionId { get; }
  }
}
