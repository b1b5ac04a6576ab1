/*
 * Static helpers that turn raw network data into display strings and convert HTTP failures into
 * WebApiClientException.
 */
namespace DrameLix.Communication;

public class WebApiUtils
{
    public const string CARRIER_UNKNOWN = "Unknown carrier";
    public const string CARRIER_PROXIMUS = "Proximus";
    public const string CARRIER_ORANGE = "Orange";
    public const string CARRIER_BASE = "Telenet - BASE";
    public const string CARRIER_TMOBILE = "T-Mobile";
    public const string NO_NETWORK = "No active network";
    public const string NO_NETWORK_NO_PERMISSIONS = "No active network (no permissions)";

    /// <summary>
    /// Unmapped codes keep the raw value, so "12345" gives "Unknown carrier 12345".
    /// </summary>
    public static string NetworkCodeToCarrier(string networkCode)
    {
        return networkCode switch
        {
            "20601" => CARRIER_PROXIMUS,
            "20610" => CARRIER_ORANGE,
            "20620" => CARRIER_BASE,
            "310260" => CARRIER_TMOBILE,
            _ => $"{CARRIER_UNKNOWN} {networkCode}"
        };
    }

    /// <summary>
    /// Strips the prefix, so "CTRadioAccessTechnologyLTE" gives "LTE". Null gives an empty string.
    /// </summary>
    public static string CleanupCtRadioAccessTechnology(string? technology) => technology?.Replace("CTRadioAccessTechnology", string.Empty) ?? string.Empty;

    /// <summary>
    /// An HttpRequestException wrapping a WebException is returned with that WebException's status.
    /// Cancellations leave by throwing a Timeout exception rather than returning one. Anything else
    /// becomes UnknownError with the original exception kept as inner exception.
    /// </summary>
    public static WebApiClientException ConvertExceptionToWebApiClientException(Exception ex)
    {
        if (ex is HttpRequestException httpRequestException && httpRequestException.InnerException is System.Net.WebException webException)
        {
            return new WebApiClientException(webException.Status);
        }

        if (ex is TaskCanceledException)
            throw new WebApiClientException(System.Net.WebExceptionStatus.Timeout, "Connection timeout.", ex);

        if (ex is OperationCanceledException)
            throw new WebApiClientException(System.Net.WebExceptionStatus.Timeout, "Connection timeout.", ex);

        return new WebApiClientException(System.Net.WebExceptionStatus.UnknownError, ex.Message, ex);
    }
}
