/*
 * Sends GET and POST requests to the configured web API through an IMobileHttpClient and turns the
 * responses into objects or typed exceptions. Controller contexts made by Use build the URIs and
 * POST envelopes, then call back into GetAsync or PostAsync. Those methods check the network and
 * HTTPS, send the request, and pass the body to Deserialize, which first decrypts it with the
 * session key when incoming encryption is on. Each request registers its CancellationTokenSource
 * in a shared locked list, so a timeout, CancelAllCurrentRequests or a lost network can cancel it.
 * A cancelled request yields an empty instance of the response type instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using QuaroNo;
using QuaroNo.Exceptions;
using QuaroNo.Serialization;
using DrameLix.Communication.Http;
using DrameLix.Extensions;
using DrameLix.Logging;
using DrameLix.Session;
using NorroTor;
using NorroTor.Extensions;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;

namespace DrameLix.Communication
{
    /// <summary>
    /// Thrown by PostAsync when a request fails and the session id no longer matches the one read
    /// before the request was sent.
    /// </summary>
    public class SessionResetException : Exception
    {
        public SessionResetException()
        {
        }
    }

    /// <summary>
    /// Thrown by PostAsync when a request fails while the session reports that a subscription
    /// change is in progress.
    /// </summary>
    public class UserAccountChangedException : Exception
    {
        public UserAccountChangedException()
        {
        }
    }

    /// <summary>
    /// The generic request methods are thin wrappers that cast the object results of the Type-based
    /// methods.
    /// </summary>
    public class WebApiClient : IWebApiClient, INonGenericWebApiClient
    {
        private readonly ISecurityApi _securityApi;
        private readonly ISerializationProvider _serializationProvider;
        private readonly ISession _session;
        private readonly IMobileHttpClient _httpClient;
        private readonly ILogHandler _logHandler;
        /// <summary>
        /// Not readonly: SetConfig replaces it and SetLanguage changes it in place, and every
        /// request reads Timeout, RequireHttps and Url from whichever instance is current.
        /// </summary>
        private MobileHttpConfig _config;
        /// <summary>
        /// Token sources of requests still in flight, guarded by locking the list itself, because
        /// requests add and remove entries while CancelAllCurrentRequests may iterate from the
        /// connectivity event.
        /// </summary>
        private readonly List<CancellationTokenSource> _runningRequestsTokenSources;
        /// <summary>
        /// Name of the response header whose first value, when present, replaces the reason phrase
        /// carried by a failed-response WebApiClientException.
        /// </summary>
        private const string HEADER_REASON_PHRASE_KEY = "mobile-reason-phrase";

        public static bool IsNetworkAvailable
        {
            // Reads the platform connectivity afresh on each access; only NetworkAccess.None
            // counts as offline.
            get { return CheckIfNetworkAvailable(Connectivity.NetworkAccess); }
        }

        public WebApiClient(IMobileHttpClient httpClient, MobileHttpConfig httpConfig, ISecurityApi securityApi, ISession session, ILogHandler logHandler)
        {
            _securityApi = securityApi;
            _session = session;
            _serializationProvider = httpConfig.SerializationProvider;
            _logHandler = logHandler;
            _config = httpConfig;
            _httpClient = httpClient;
            _httpClient.SetConfig(httpConfig, false);
            _runningRequestsTokenSources = new List<CancellationTokenSource>();

            // Removing the handler before adding it keeps this instance from being attached twice
            // to the static event, which cancels all running requests when the network drops.
            Connectivity.ConnectivityChanged -= OnConnectivityChanged;
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        /// <summary>
        /// Creates a new request context to fetch.
        /// </summary>
        /// <typeparam name="T">Type of the controller to fetch.</typeparam>
        /// <returns>A request context to continue.</returns>
        public IWebApiControllerContext<T> Use<T>() where T : IController
        {
            return new WebApiControllerContext<T>(this, _serializationProvider, _securityApi, _session);
        }

        /// <summary>
        /// Performs an HTTP GET request.
        /// </summary>
        /// <typeparam name="TResult">Object type of the response.</typeparam>
        /// <param name="uri">Uri to perform GET request to.</param>
        /// <returns>A task containing the responded object.</returns>
        public Task<TResult> GetAsync<TResult>(String uri) where TResult : class
        {
            // Passes a null query object, so BuildQueryString adds nothing and only the session
            // id, if there is one, is appended.
            return GetAsync<object, TResult>(uri, null);
        }

        /// <summary>
        /// Performs an HTTP GET request.
        /// </summary>
        /// <typeparam name="TQueryString">Object type of the request.</typeparam>
        /// <typeparam name="TResult">Object type of the response.</typeparam>
        /// <param name="uri">Uri to perform GET request to.</param>
        /// <returns>A task containing the responded object.</returns>
        public async Task<TResult> GetAsync<TQueryString, TResult>(String uri, TQueryString queryString) where TQueryString : class where TResult : class
        {
            // The as cast gives null instead of throwing when the returned object is not a
            // TResult.
            return await GetAsync(typeof(TResult), uri, queryString) as TResult;
        }

        /// <summary>
        /// Performs an HTTP POST request.
        /// </summary>
        /// <typeparam name="TBody">Object type of the request.</typeparam>
        /// <typeparam name="TResult">Object type of the response.</typeparam>
        /// <param name="uri">Uri to perform POST request to.</param>
        /// <param name="body">Object to push to the API.</param>
        /// <returns>A task containing the responded object.</returns>
        public async Task<TResult> PostAsync<TBody, TResult>(String uri, TBody body) where TBody : class where TResult : class
        {
            return await PostAsync(typeof(TResult), uri, body) as TResult;
        }

        public void SetConfig(MobileHttpConfig httpConfig)
        {
            _config = httpConfig;
            _httpClient.SetConfig(httpConfig, false);
        }

        public MobileHttpConfig GetConfig()
        {
            return _config;
        }

        public void SetLanguage(CultureInfo cultureInfo)
        {
            // Changes the shared config instance in place, so anyone holding the reference from
            // GetConfig sees the new culture too; the config is then pushed to the HTTP client
            // again.
            _config.CultureInfo = cultureInfo;
            _httpClient.SetConfig(_config, false);
        }

        public CultureInfo GetLanguage()
        {
            return _config.CultureInfo;
        }

        /// <summary>
        /// ToArray copies the whole buffer, so the stream position does not matter and the same
        /// stream can be deserialized a second time, as the request methods do when they fall back
        /// to the exception wrapper.
        /// </summary>
        internal object Deserialize(MemoryStream memoryStream, Type targetType)
        {
            var binaryContent = memoryStream.ToArray();

            if (_session.IncomingEncryptionMode)
            {
                // The session encryption key is imported as an AES key and IV pair, and the
                // decrypted bytes replace the raw content before deserialization.
                var res = _securityApi.ImportSymmetricKey(_session.EncryptionKey);
                binaryContent = _securityApi.For(binaryContent)
                    .DecryptAes(res.Key, res.Iv)
                    .AsByteArray();
            }

            using (var deserializingData = new MemoryStream(binaryContent))
            {
                var result = _serializationProvider.Deserialize(deserializingData, targetType);
                return result;
            }
        }

        /// <summary>
        /// Joins each runtime property as name=value, with the pairs in reflection order. For
        /// example, Page = 2 and Filter = null give Page=2&amp;Filter=, because a null value adds
        /// nothing after the equals sign. A null object gives an empty string.
        /// </summary>
        internal static string BuildQueryString<T>(T queryStringObj) where T : class
        {
            if (queryStringObj == null)
            {
                return string.Empty;
            }

            string queryString = string.Empty;
            foreach (var property in queryStringObj.GetType().GetRuntimeProperties())
            {
                // The separator goes before every pair except the first, which is detected by the
                // string still being empty.
                if (!String.IsNullOrEmpty(queryString))
                {
                    queryString += "&";
                }

                queryString += property.Name + "=" + property.GetValue(queryStringObj, null)?.ToString();
            }

            return queryString;
        }

        public IWebApiControllerContext Use(Type controllerType)
        {
            return new WebApiControllerContext(controllerType, this, _serializationProvider, _securityApi, _session);
        }

        public Task<object> GetAsync(Type responseType, String uri)
        {
            return GetAsync(responseType, uri, null);
        }

        public async Task<object> GetAsync(Type responseType, String uri, object queryString)
        {
            // Cancels on its own after _config.Timeout milliseconds; the same source can also be
            // cancelled through the shared list.
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(TimeSpan.FromMilliseconds(_config.Timeout));
            lock (_runningRequestsTokenSources)
            {
                _runningRequestsTokenSources.Add(tokenSource);
            }

            try
            {
                _logHandler.Log(LogType.System,
                    $"WebApiClient.GetAsync responseType[{responseType.Name}]");

                if (!IsNetworkAvailable)
                {
                    throw new WebApiClientException(WebExceptionStatus.ConnectFailure, "No network available.");
                }

                // Checks the scheme of the configured base URL, not the relative uri passed in,
                // ignoring case.
                if (_config.RequireHttps && _config.Url.Scheme.ToLower() != "https")
                {
                    throw new WebApiClientException(WebExceptionStatus.SecureChannelFailure, "Https is required for this connection. Current scheme is " + _config.Url.Scheme + ".");
                }

                string url = uri;
                // Add Session id to url
                if (!string.IsNullOrEmpty(_session.SessionId))
                {
                    // The session id goes first, so any query parameters added later are joined
                    // with an ampersand.
                    url = url + "?sessionId=" + _session.SessionId;
                }

                // Add query string to url:
                var queryStringText = BuildQueryString(queryString);

                if (!string.IsNullOrEmpty(queryStringText))
                {
                    // If url still equals uri, no session id was added and the query needs a
                    // leading question mark. For example, Orders/List with session s1 and Page=2
                    // becomes Orders/List?sessionId=s1&Page=2; without a session it becomes
                    // Orders/List?Page=2.
                    if (url == uri)
                    {
                        url += "?";
                    }
                    else
                    {
                        url += "&";
                    }
                    url += queryStringText;
                }

                var taskGetRequest = _httpClient.GetAsync(url, tokenSource.Token);

                // Exceptions from the await are only logged here; the outcome is read from the
                // task state below, so cancellation and faults map to different
                // WebApiClientException statuses.
                try
                {
                    await taskGetRequest;
                }
                catch (Exception exception)
                {
                    _logHandler.LogException(exception);

                    if (taskGetRequest.Exception != null)
                    {
                        _logHandler.LogException(taskGetRequest.Exception);
                    }
                }

                if (taskGetRequest.IsCanceled)
                {
                    throw new WebApiClientException(WebExceptionStatus.RequestCanceled);
                }

                if (taskGetRequest.IsFaulted)
                {
                    throw new WebApiClientException(WebExceptionStatus.SendFailure);
                }

                MobileHttpClientResponse result = taskGetRequest.Result;
                if (!result.IsSuccessStatusCode)
                {
                    // A failed status while offline is reported as ConnectFailure instead of the
                    // HTTP status code.
                    if (!IsNetworkAvailable)
                    {
                        throw new WebApiClientException(WebExceptionStatus.ConnectFailure, "No network available.");
                    }

                    var httpResponse = result.Content as System.Net.Http.HttpResponseMessage;
                    if (httpResponse != null)
                    {
                        // If the server sent the custom reason-phrase header, its first value, or
                        // an empty string, overrides the reason phrase that goes into the
                        // exception.
                        if (httpResponse.Headers.TryGetValues(HEADER_REASON_PHRASE_KEY, out var paramReasonPhrase))
                        {
                            httpResponse.ReasonPhrase = paramReasonPhrase.FirstOrDefault() ?? string.Empty;
                        }
                    }

                    throw new WebApiClientException(result.StatusCode, httpResponse?.ReasonPhrase);
                }

                var memoryStream = new MemoryStream();
                // Buffers the body so it can be read again for the fallback deserialization below.
                result.ContentStream.CopyTo(memoryStream);

                try
                {
                    return Deserialize(memoryStream, responseType);
                }
                catch (Exception)
                {
                    // A body that is not the expected type is read as a
                    // ControllerActionExceptionWrapper and rebuilt as a typed exception. In
                    // GetAsync that exception is not a WebApiClientException, so the outer catch
                    // passes it to WebApiUtils.ConvertExceptionToWebApiClientException.
                    var exceptionWrapper = Deserialize(memoryStream, typeof (ControllerActionExceptionWrapper)) as
                        ControllerActionExceptionWrapper;

                    throw ActivateControllerActionException(exceptionWrapper);
                }
            }
            catch (Exception exception)
            {
                // Once cancellation was requested, by timeout or by CancelAllCurrentRequests, any
                // failure is dropped without logging. It is replaced by an object deserialized
                // from an empty JSON object, so callers get default property values instead of an
                // exception.
                if (tokenSource.IsCancellationRequested)
                    return JsonConvert.DeserializeObject("{}", responseType);

                _logHandler.LogException(exception);

                // A WebApiClientException from the steps above keeps its status; any other
                // exception is converted by WebApiUtils.
                if (exception is WebApiClientException)
                {
                    throw;
                }

                throw WebApiUtils.ConvertExceptionToWebApiClientException(exception);
            }
            finally
            {
                // The finally block unregisters the source on every path, so finished requests are
                // not cancelled later by CancelAllCurrentRequests.
                lock (_runningRequestsTokenSources)
                {
                    _runningRequestsTokenSources.Remove(tokenSource);
                }
            }
        }

        public async Task<object> PostAsync(Type responseType, String uri, object body)
        {
            // Captured before sending so the catch block can tell whether the session was replaced
            // while the request ran; a missing session reads as null.
            string sessionIdBeforeRequest = _session?.SessionId;
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(TimeSpan.FromMilliseconds(_config.Timeout));
            lock (_runningRequestsTokenSources)
            {
                _runningRequestsTokenSources.Add(tokenSource);
            }

            try
            {
                _logHandler.Log(LogType.System,
                    $"WebApiClient.PostAsync responseType[{responseType.Name}]");

                if (!IsNetworkAvailable)
                {
                    throw new WebApiClientException(WebExceptionStatus.ConnectFailure, "No network available.");
                }

                if (_config.RequireHttps && _config.Url.Scheme.ToLower() != "https")
                {
                    throw new WebApiClientException(WebExceptionStatus.SecureChannelFailure, "Https is required for this connection. Current scheme is " + _config.Url.Scheme + ".");
                }

                // The body is first serialized to a byte array, and the HTTP client then gets a
                // fresh stream over those bytes, positioned at zero.
                byte[] body3;
                using (MemoryStream bodyMemoryStream = new MemoryStream())
                {
                    _serializationProvider.Serialize(bodyMemoryStream, body);
                    body3 = bodyMemoryStream.ToArray();
                }

                // The using block spans the await, so the body stream stays open until the request
                // completes.
                using (MemoryStream bodyStream = new MemoryStream(body3))
                {
                    var taskPostRequest = _httpClient.PostAsync(uri, bodyStream, tokenSource.Token);

                    try
                    {
                        await taskPostRequest;
                    }
                    catch (Exception exception)
                    {
                        _logHandler.LogException(exception);

                        if (taskPostRequest.Exception != null)
                        {
                            _logHandler.LogException(taskPostRequest.Exception);
                        }

                        // Unlike GetAsync, a WebApiClientException raised by the HTTP client is
                        // rethrown at once instead of being mapped to RequestCanceled or
                        // SendFailure.
                        if (exception is WebApiClientException)
                        {
                            throw;
                        }
                    }

                    if (taskPostRequest.IsCanceled)
                    {
                        throw new WebApiClientException(WebExceptionStatus.RequestCanceled);
                    }

                    if (taskPostRequest.IsFaulted)
                    {
                        throw new WebApiClientException(WebExceptionStatus.SendFailure);
                    }

                    MobileHttpClientResponse result = taskPostRequest.Result;
                    if (!result.IsSuccessStatusCode)
                    {
                        if (!IsNetworkAvailable)
                        {
                            throw new WebApiClientException(WebExceptionStatus.ConnectFailure, "No network available.");
                        }

                        var httpResponse = result.Content as System.Net.Http.HttpResponseMessage;
                        if (httpResponse != null)
                        {
                            if (httpResponse.Headers.TryGetValues(HEADER_REASON_PHRASE_KEY, out var paramReasonPhrase))
                            {
                                httpResponse.ReasonPhrase = paramReasonPhrase.FirstOrDefault() ?? string.Empty;
                            }
                        }

                        throw new WebApiClientException(result.StatusCode, httpResponse?.ReasonPhrase);
                    }

                    var memoryStream = new MemoryStream();
                    result.ContentStream.CopyTo(memoryStream);

                    try
                    {
                        // An empty body counts as a receive failure and, like a deserialization
                        // failure, goes to the catch below.
                        if (memoryStream.Length == 0) throw new WebApiClientException(WebExceptionStatus.ReceiveFailure);
                        return Deserialize(memoryStream, responseType);
                    }
                    catch (Exception)
                    {
                        // Falls back to reading the body as a ControllerActionExceptionWrapper and
                        // throws the rebuilt ControllerActionException, which the outer catch
                        // rethrows unchanged.
                        throw ActivateControllerActionException(Deserialize(memoryStream,
                            typeof(ControllerActionExceptionWrapper)) as ControllerActionExceptionWrapper);
                    }
                }
            }
            catch (Exception exception)
            {
                _logHandler.LogException(exception);

                // The session checks come before the cancellation check, so a changed session id
                // gives SessionResetException even for a cancelled or timed-out request.
                if (sessionIdBeforeRequest != _session?.SessionId)
                {
                    throw new SessionResetException();
                }

                if (_session?.IsChangingSubscription == true)
                {
                    throw new UserAccountChangedException();
                }

                // Same empty-result fallback as GetAsync, reached only when neither session check
                // applies.
                if (tokenSource.IsCancellationRequested)
                    return JsonConvert.DeserializeObject("{}", responseType);

                if (exception is WebApiClientException || exception is ControllerActionExceptionBase)
                {
                    throw;
                }

                throw WebApiUtils.ConvertExceptionToWebApiClientException(exception);
            }
            finally
            {
                lock (_runningRequestsTokenSources)
                {
                    _runningRequestsTokenSources.Remove(tokenSource);
                }
            }
        }

        /// <summary>
        /// Cancels every registered request; each request removes its own source in its finally
        /// block, so the list is not cleared here.
        /// </summary>
        public void CancelAllCurrentRequests()
        {
            lock (_runningRequestsTokenSources)
            {
                _runningRequestsTokenSources.ForEach(x => x.Cancel());
            }
        }

        /// <summary>
        /// Rebuilds a server-side error. The enum type is found by its full name, and the numeric
        /// ErrorCode is turned into text and parsed as that enum, so ErrorCode 3 becomes the member
        /// with value 3. ControllerActionException of that enum is then created with this value and
        /// the message.
        /// </summary>
        private static ControllerActionExceptionBase ActivateControllerActionException(ControllerActionExceptionWrapper request)
        {
            var generic = typeof(ControllerActionException<>);

            Type enumType = Type.GetType(request.EnumFullName);

            return (ControllerActionExceptionBase)Activator.CreateInstance(generic.MakeGenericType(enumType),
                Enum.Parse(enumType, Convert.ToString(request.ErrorCode)), request.Message);
        }

        /// <summary>
        /// Only None means offline; the platform's unknown state and any other value count as
        /// available, so requests are still tried.
        /// </summary>
        private static bool CheckIfNetworkAvailable(NetworkAccess access)
        {
            switch (access)
            {
                case NetworkAccess.None:
                    return false;
                case NetworkAccess.ConstrainedInternet:
                case NetworkAccess.Internet:
                case NetworkAccess.Local:
                    return true;
                default:
                    // unknown
                    return true;
            }
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Only a change to no access cancels requests in flight; regaining access does nothing
            // here.
            if (CheckIfNetworkAvailable(e.NetworkAccess) == false)
            {
                CancelAllCurrentRequests();
            }
        }
    }

    /// <summary>
    /// Carries either an HTTP status code or a WebExceptionStatus, depending on the constructor;
    /// the other stays at its default, 0 or the enum's default.
    /// </summary>
    public class WebApiClientException : Exception
    {
        public int HttpStatusCode { get; }

        public string ReasonPhrase { get; set; }

        public WebExceptionStatus ExceptionType { get; }

        public WebApiClientException(Int32 httpStatusCode)
        {
            HttpStatusCode = httpStatusCode;
        }

        public WebApiClientException(Int32 httpStatusCode, string reasonPhrase)
        {
            HttpStatusCode = httpStatusCode;
            ReasonPhrase = reasonPhrase;
        }

        public WebApiClientException(WebExceptionStatus type)
        {
            ExceptionType = type;
        }

        public WebApiClientException(WebExceptionStatus type, string message) : base(message)
        {
            ExceptionType = type;
        }

        public WebApiClientException(WebExceptionStatus type, string message, Exception exception) : base(message, exception)
        {
            ExceptionType = type;
        }

        public override string ToString()
        {
            // Prints both status values, so the kind of failure can be read even when one of them
            // is the default.
            return "HttpStatusCode: " + HttpStatusCode + "\r\nExceptionType: " + ExceptionType + "\r\n" + base.ToString();
        }
    }
}
