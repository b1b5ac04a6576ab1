/*
 * Base for the API repositories. Derived classes build a path with ApiPath and call GetAsync,
 * PostAsync or SendAsync, and all of these end in SendAsync. It resolves the path against the base
 * address, attaches the stored token, and sends through one shared HttpClient. It then turns the
 * reply into a typed result or an exception, reading it with JsonSettings so interface types
 * become their model classes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MobileApp.Models.Deserialization;
using MobileApp.Models.Internal;
using MobileApp.Services;
using Newtonsoft.Json;

namespace MobileApp.Repositories
{
    /// <summary>
    /// JSON over HTTP against the match report API. Calls carry the stored access token; 401 and
    /// 403 replies become UnauthorizedException and ForbiddenException, other failures an
    /// ApiErrorResponseException.
    /// </summary>
    public abstract class RepositoryBase
    {
        /// <summary>
        /// One client serves all requests and carries no default headers, so each request sets its
        /// own authorization.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        protected static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new ConcreteTypeContractResolver()
        };

        /// <summary>
        /// Constants.API_BASE_URL, unless the MATCHREPORT_API_BASE_URL environment variable names
        /// another address (with a trailing slash).
        /// </summary>
        protected static Uri ApiBaseUri
        {
            get
            {
                // Read on every call, so a change to the variable applies to the next request.
                var url = Environment.GetEnvironmentVariable("MATCHREPORT_API_BASE_URL");
                // The slash matters because new Uri(base, path) otherwise drops the base's last
                // segment: a base ending in /svc plus api/... resolves to .../api/..., not
                // .../svc/api/....
                return new Uri(string.IsNullOrWhiteSpace(url) ? Constants.API_BASE_URL : url);
            }
        }

        /// <summary>
        /// Path of a versioned API resource, e.g. "api/v3/fixtures".
        /// </summary>
        protected static string ApiPath(string resource) => $"api/v{Constants.APP_API_VERSION}/{resource}";

        protected static async Task<T> GetAsync<T>(string path)
        {
            return await SendAsync<T>(HttpMethod.Get, path, null);
        }

        protected static async Task<T> PostAsync<T>(string path, object body)
        {
            // The body is written with default settings, not JsonSettings.
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return await SendAsync<T>(HttpMethod.Post, path, content);
        }

        protected static async Task<T> SendAsync<T>(HttpMethod method, string path, HttpContent content)
        {
            using (var request = new HttpRequestMessage(method, new Uri(ApiBaseUri, path)) { Content = content })
            {
                var token = await Settings.AccessToken();
                if (!string.IsNullOrEmpty(token))
                {
                    var tokenType = await Settings.AccessTokenType();
                    // Falls back to Bearer when no token type is stored.
                    request.Headers.Authorization = new AuthenticationHeaderValue(string.IsNullOrEmpty(tokenType) ? "Bearer" : tokenType, token);
                }

                using (var response = await Client.SendAsync(request))
                {
                    // The body is read before the status checks so ReadError can use it.
                    var json = await response.Content.ReadAsStringAsync();
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        throw new UnauthorizedException();
                    }
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        throw new ForbiddenException();
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new ApiErrorResponseException(ReadError(json, response));
                    }
                    // An empty success body reads as null, which LoginUser checks for.
                    return JsonConvert.DeserializeObject<T>(json, JsonSettings);
                }
            }
        }

        /// <summary>
        /// The reply's error body, or the status line when the body holds none.
        /// </summary>
        protected static ErrorResponse ReadError(string json, HttpResponseMessage response)
        {
            ErrorResponse error = null;
            try
            {
                error = JsonConvert.DeserializeObject<ErrorResponse>(json);
            }
            catch (JsonException)
            {
            }
            // A parsed body counts only if it names an Error. Otherwise a 500 reply becomes Error
            // "500" with the reason phrase as its description.
            return error?.Error != null ? error : new ErrorResponse { Error = ((int)response.StatusCode).ToString(), ErrorDescription = response.ReasonPhrase };
        }
    }
}
