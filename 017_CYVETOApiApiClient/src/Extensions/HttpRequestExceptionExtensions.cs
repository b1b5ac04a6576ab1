/*
 * Reads back the status code, reason phrase and response body that
 * ResponseHelper.EnsureResponseIsSuccess stores in an HttpRequestException's Data. A null
 * exception or a missing key gives null text. A missing status, or one that is not an
 * HttpStatusCode, gives BadRequest, so a real 400 looks the same as a missing value.
 */
using System.Net;
using System.Net.Http;

namespace CYVETO.Api.ApiClient.Extensions
{
  public static class HttpRequestExceptionExtensions
  {
    public static string GetResponseContent(this HttpRequestException instance)
    {
      if (instance != null && instance.Data.Contains("HttpResponseMessage.Content"))
        return instance.Data["HttpResponseMessage.Content"] as string;

      return null;
    }

    public static HttpStatusCode GetStatusCode(this HttpRequestException instance)
    {
      if (instance != null && instance.Data.Contains("HttpResponseMessage.StatusCode") && instance.Data["HttpResponseMessage.StatusCode"] is HttpStatusCode)
        return (HttpStatusCode)instance.Data["HttpResponseMessage.StatusCode"];

      return HttpStatusCode.BadRequest;
    }

    public static string GetReasonPhrase(this HttpRequestException instance)
    {
      if (instance != null && instance.Data.Contains("HttpResponseMessage.ReasonCode"))
        return instance.Data["HttpResponseMessage.ReasonCode"] as string;

      return null;
    }
  }
}
