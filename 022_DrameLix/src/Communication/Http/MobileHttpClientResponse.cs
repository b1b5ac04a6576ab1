/*
 * Result of one HTTP call: success flag, status code, and raw or deserialized content.
 */
namespace DrameLix.Communication.Http;

public class MobileHttpClientResponse
{
    public bool IsSuccessStatusCode;
    public int StatusCode;
    public Stream? ContentStream;
    public object? Content;
}
