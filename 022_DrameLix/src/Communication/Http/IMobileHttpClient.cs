/*
 * Declares the platform HTTP client, configured through SetConfig, with cancellable GET and
 * stream-body POST calls.
 */
namespace DrameLix.Communication.Http;

public interface IMobileHttpClient
{
    void SetConfig(MobileHttpConfig httpConfig, bool resetHttpClientHandler = false);

    Task<MobileHttpClientResponse> GetAsync(string requestUri, CancellationToken cancellationToken);
    Task<MobileHttpClientResponse> PostAsync(string requestUri, Stream contentStream, CancellationToken cancellationToken);
}
