/*
 * Supplies ApiClient's base address, its timeout as whole seconds in text, and the values for the
 * X-Company and X-InstallationId headers.
 */
namespace CYVETO.Api.ApiClient
{
  public interface IEnvironmentContext
  {
    string ApiUriBase { get; }
    string ApiTimeout { get; }
    string CompanyName { get; }
    string InstallationId { get; }
  }
}
