/*
 * Turns an unsuccessful HttpResponseMessage into an exception. It first calls ThrowIfApiHttpError,
 * and if that returns, it throws an HttpRequestException whose Data holds the status code, reason
 * phrase and body text under the keys that HttpRequestExceptionExtensions reads. The body is read
 * by blocking on the async read.
 */
using System.Net.Http;
using CYVETO.Api.PublicInterface.Extensions;
using HttpResponseMessageExtensions = CYVETO.Api.PublicInterface.Extensions.HttpResponseMessageExtensions;

namespace CYVETO.Api.ApiClient.Helpers
{
  public class ResponseHelper
  {
    public static HttpResponseMessage EnsureResponseIsSuccess(HttpResponseMessage response)
    {
      if (response.IsSuccessStatusCode)
      {
        return response;
      }
      else
      {
        HttpResponseMessageExtensions.ThrowIfApiHttpError(response);

        var e = new HttpRequestException(response.ToString());

        e.Data.Add("HttpResponseMessage.StatusCode", response.StatusCode);
        e.Data.Add("HttpResponseMessage.ReasonCode", response.ReasonPhrase);
        e.Data.Add("HttpResponseMessage.Content", response.Content.ReadAsStringAsync().GetAwaiter().GetResult());

        throw e;
      }
    }
  }
}
