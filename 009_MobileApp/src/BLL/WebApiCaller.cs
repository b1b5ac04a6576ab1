/*
 * Provides the HTTP layer for API clients. A subclass method calls ExecuteMethod, which posts the
 * serialized argument to RestUrl plus "/MethodName/", checks the status and parses the body.
 * Transport failures in PostAsync and GetAsync, and error statuses in ExecuteMethod, all surface
 * as ConnectionException with a display message, with the original exception kept inside.
 * WebApiException is used internally to carry the server's reason from the status checks to that
 * rewrap.
 */
using System;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace MobileApp.BLL
{
    internal class WebApiException : Exception
    {
        /// <summary>
        /// Holds the reason the server sent along with any other fields it included. WebError reads
        /// back Reason.
        /// </summary>
        private readonly ApiExceptionMessage _apiExceptionMessage;

        public WebApiException(ApiExceptionMessage apiExceptionMessage)
            : this(apiExceptionMessage.Reason)
        {
            // Chaining to the string constructor sets the exception message to Reason, and the
            // full message object then replaces the one built there. A null argument would throw,
            // and the callers in this document supply a fallback with ?? so none is passed.
            _apiExceptionMessage = apiExceptionMessage;
        }

        public WebApiException(string content)
            : base(content)
        {
            _apiExceptionMessage = new ApiExceptionMessage
            {
                Reason = content
            };
        }

        public string WebError => _apiExceptionMessage.Reason;
        
    }

    /// <summary>
    /// The exception type callers see from these requests. The first constructor takes display
    /// text, and the second uses a generic connection message.
    /// </summary>
    internal class ConnectionException : Exception
    {
        public ConnectionException(Exception ex, string message)
            : base(message, ex)
        {
        }

        public ConnectionException(WebException ex)
            : base("There is a problem with the connection", ex)
        {
        }
    }

    public abstract class WebApiCaller : IDisposable
    {
        protected WebApiCaller(string rootUrl)
        {
            Client = new HttpClient();
            RestUrl = rootUrl;
            // Each instance owns its own HttpClient. A request running past 30 seconds is
            // cancelled, which HttpClient reports as TaskCanceledException; the catches below map
            // that to "Operation timedout".
            Client.Timeout = TimeSpan.FromSeconds(30);
        }

        public string RestUrl { get; set; }

        public HttpClient Client { get; }

        /// <summary>
        /// Variant for calls with no result: both 200 and 204 count as success, and the body is
        /// read but never parsed.
        /// </summary>
        protected async Task ExecuteMethod(object parameter = null, [CallerMemberName] string method = "")
        {
            var response =
                await
                    PostAsync(RestUrl + $"/{method}/",
                        new StringContent(JsonConvert.SerializeObject(parameter), Encoding.UTF8, "application/json"));
            try
            {
                var content = await response.Content.ReadAsStringAsync();


                if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    // For a 500 status, the body is ignored and a fixed message is used instead.
                    throw new WebApiException("Internal Server Error");
                }

                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    throw new WebApiException(JsonConvert.DeserializeObject<ApiExceptionMessage>(content)
                        ?? new ApiExceptionMessage { Reason = content });
                }
                if (response.StatusCode != System.Net.HttpStatusCode.OK
                    && response.StatusCode != System.Net.HttpStatusCode.NoContent
                    )
                {
                    throw new WebApiException(content);
                }
            }
            catch (WebApiException ex)
            {
                throw new ConnectionException(ex, ex.WebError);
            }
        }

        /// <summary>
        /// Typed variant in which only 200 succeeds and its body is parsed into T. For example, a
        /// 400 with body {"Reason":"Invalid input"} becomes a ConnectionException with message
        /// Invalid input, while a 404 uses its whole body as the message.
        /// </summary>
        protected async Task<T> ExecuteMethod<T>(object parameter = null, [CallerMemberName] string method = "")
        {
            var response =
                await
                    PostAsync(RestUrl + $"/{method}/",
                        new StringContent(JsonConvert.SerializeObject(parameter), Encoding.UTF8, "application/json"));

            try
            {
                var content = await response.Content.ReadAsStringAsync();


                if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    throw new WebApiException("Internal Server Error");
                }

                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    throw new WebApiException(JsonConvert.DeserializeObject<ApiExceptionMessage>(content)
                        ?? new ApiExceptionMessage { Reason = content });
                }
                if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    // A 408 gets a retry hint instead of its body.
                    throw new WebApiException("Connection to the server was lost, try again");
                }
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new WebApiException(content);
                }

                // A body that is not valid JSON for T throws from the parser; that exception is
                // not a WebApiException, so it passes through without rewrapping.
                return JsonConvert.DeserializeObject<T>(content);
            }
            catch (WebApiException ex)
            {
                throw new ConnectionException(ex, ex.WebError);
            }
        }

        /// <summary>
        /// Protected so subclasses can make plain GET requests, with transport failures mapped the
        /// same way as in PostAsync.
        /// </summary>
        protected async Task<HttpResponseMessage> GetAsync(string url)
        {
            try
            {
                return await Client.GetAsync(url);
            }
            catch (TimeoutException ex)
            {
                throw new ConnectionException(ex, "Operation timedout");
            }
            catch (TaskCanceledException ex)
            {
                throw new ConnectionException(ex, "Operation timedout");
            }
            catch (WebException ex)
            {
                // Name-resolution failures and connect failures get specific messages, and any
                // other WebException status falls back to the generic connection message.
                if (ex.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    throw new ConnectionException(ex,
                        "Connection problems, please verify your connection settings");
                }
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new ConnectionException(ex, "Failed to make a connection to the server");
                }
                throw new ConnectionException(ex);
            }
            catch (HttpRequestException ex)
            {
                // .NET reports a refused or failed connection this way rather than as a WebException.
                throw new ConnectionException(ex, "Failed to make a connection to the server");
            }
        }

        /// <summary>
        /// Used only by the ExecuteMethod overloads. The catches turn each listed transport failure
        /// into ConnectionException before it reaches callers.
        /// </summary>
        private async Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
        {
            try
            {
                return await Client.PostAsync(url, content);
            }
            catch (TimeoutException ex)
            {
                throw new ConnectionException(ex, "Operation timedout");
            }
            catch (TaskCanceledException ex)
            {
                throw new ConnectionException(ex, "Operation timedout");
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    throw new ConnectionException(ex,
                        "Connection problems, please verify your connection settings");
                }
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new ConnectionException(ex, "Failed to make a connection to the server");
                }
                throw new ConnectionException(ex);
            }
            catch (HttpRequestException ex)
            {
                // .NET reports a refused or failed connection this way rather than as a WebException.
                throw new ConnectionException(ex, "Failed to make a connection to the server");
            }
        }

        public void Dispose()
        {
        }
    }
    
 }
