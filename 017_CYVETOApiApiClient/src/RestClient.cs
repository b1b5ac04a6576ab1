using CYVETO.Api.ApiClient.Helpers;
using CYVETO.Api.PublicInterface.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace CYVETO.Api.ApiClient
{
  /// <summary>
  /// Wraps one HttpClient per instance; the base address, Accept header and timeout are set on that
  /// client.
  /// </summary>
  public abstract class RestClient
  {
    /// <summary>
    /// Shared by every instance; all requests ask for JSON replies.
    /// </summary>
    private static MediaTypeWithQualityHeaderValue mediaTypeWithQualityHeaderValue = new MediaTypeWithQualityHeaderValue("application/json");
    HttpClient client = GetHttpClient();
    bool initialized = false;
    IConnectivityCheckService connectivityCheckService;
    TimeSpan? originalTimeoutSecs;

    public RestClient(string baseUri, MobileApp.Shared.Common.Logger.ILogger logger, IConnectivityCheckService connectivityCheckService)
    {
      this.Logger = logger;
      this.connectivityCheckService = connectivityCheckService;
      // Checked only after the logger is set; a null service is rejected, so the later null check
      // in CheckConnectivity never skips.
      if (this.connectivityCheckService == null)
      {
        throw new ArgumentNullException(nameof(connectivityCheckService));
      }

      // A relative baseUri throws UriFormatException, because Uri needs an absolute address here.
      this.client.BaseAddress = new Uri(baseUri);
      this. client.DefaultRequestHeaders.Accept.Clear();
      this.client.DefaultRequestHeaders.Accept.Add(mediaTypeWithQualityHeaderValue);
    }

    public static HttpClient GetHttpClient()
    {
      var innerHandler = new HttpClientHandler();

      return new HttpClient(innerHandler);
    }

    public HttpRequestHeaders Headers
    {
      get { return this.client.DefaultRequestHeaders; }
    }

    /// <summary>
    /// Setting saves the current timeout, and the next get restores it, so reading this property
    /// also undoes an override.
    /// </summary>
    public TimeSpan TimeoutSecs
    {
      set
      {
        // as the timeout value needs to be set before any requests are made, save the original value if its changed.
        // if an override is used for this call it will be reset when the call completes
        originalTimeoutSecs = client.Timeout;

        // HttpClient throws InvalidOperationException if the timeout is changed after its first
        // request.
        this.client.Timeout = value;
      }
      get {
        // reset the timeout at the end of the call (will be up to caller to set to an appropriate value for the next call)
        if (originalTimeoutSecs != null)
        {
          client.Timeout = (TimeSpan)originalTimeoutSecs;
          originalTimeoutSecs = null;
        }
        
        // With no pending override this returns the current timeout.
        return this.client.Timeout;
      }
    }

    internal MobileApp.Shared.Common.Logger.ILogger Logger { get; set; }

    public async Task<string> GetStringResponse(string endpoint, string queryParams)
    {
      // Always adds "?", so an empty queryParams gives a URL ending in "?".
      return await GetStringResponse(endpoint + "?" + queryParams);
    }

    public async Task<string> GetStringResponse(string endpoint, IDictionary<string, string> queryParams)
    {
      // Keys and values are URL-encoded; for example {a:"1", b:"x&y"} gives "endpoint?a=1&b=x%26y".
      if (queryParams.Any())
      {
        endpoint += "?";

        foreach (var param in queryParams.Keys)
        {
          // Relies on the endpoint having no "?" before this; otherwise the first pair is joined
          // with "&".
          if (!endpoint.EndsWith("?"))
            endpoint += "&";

          endpoint += Uri.EscapeDataString(param) + "=" + Uri.EscapeDataString(queryParams[param]);
        }
      }

      return await GetStringResponse(endpoint);
    }

    public async Task<string> GetStringResponse(string endpoint)
    {
      Init();

      var uri = ConstructUri(endpoint);

      Logger?.Debug("Get request (as string) to Uri: " + uri.AbsoluteUri);

      // Connectivity is checked after Init and after the URI is built, so a bad endpoint fails
      // before the network check.
      this.CheckConnectivity();

            HttpResponseMessage responseMsg;

            try
            {
                responseMsg = await this.client.GetAsync(uri);
            }
            catch (System.Threading.Tasks.TaskCanceledException tcEx)
            {
                // Timeout
                Logger?.Error(tcEx, "Exception (" + tcEx.GetType().ToString() + ") in GetStringResponse: " + tcEx.Message +
                    string.Format(" - '{0}' cannot be reached - timed out", uri));
                this.RequestFailed(System.Net.HttpStatusCode.RequestTimeout, uri.AbsoluteUri);
                throw new System.Net.Http.HttpRequestException("Timeout");
            }

            if (responseMsg.IsSuccessStatusCode)
            {
                Logger?.Debug("Response is success");

                string responseStr = await responseMsg.Content.ReadAsStringAsync();

                // The body must be a JSON string literal such as "\"abc\""; a plain text body
                // makes Json.NET throw.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(responseStr); ;
            }
            else
            {
                this.RequestFailed(responseMsg.StatusCode, uri.AbsoluteUri);

                throw new System.Net.Http.HttpRequestException(responseMsg.ToString());
            }
        }

    /// <summary>
    /// True when any Cache-Control value contains "max-age".
    /// </summary>
    private bool CanCache(HttpResponseMessage responseMsg)
    {
      if (responseMsg.Headers.Contains("cache-control"))
      {
        if (responseMsg.Headers.GetValues("cache-control").Any(x => x.Contains("max-age")))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Performs Get request and deserializes the response body.
    /// </summary>
    /// <typeparam name="T">The type of the instance to be returned</typeparam>
    /// <param name="endpoint">The endpoint to get from</param>
    /// <param name="overrideTimeoutSeconds">timeout overide for this call (timeout is reset after the call completes)</param>
    /// <returns></returns>
    public async Task<T> Get<T>(string endpoint, int? overrideTimeoutSeconds = null)
        where T : class
    {
      Init();

      var uri = ConstructUri(endpoint);

      // override the timeout if provided: HttpClient refuses a new Timeout once it has sent a
      // request, so the override cancels this call only (it cannot exceed the client's timeout).
      using var overrideTimeout = new System.Threading.CancellationTokenSource();
      if (overrideTimeoutSeconds != null && overrideTimeoutSeconds>0)
      {
        overrideTimeout.CancelAfter(TimeSpan.FromSeconds((double)overrideTimeoutSeconds));
      }

      Logger?.Debug($"Get request to Uri: {uri.AbsoluteUri} timeout: {client.Timeout.TotalSeconds}s");

      CheckConnectivity();

            try
            {
                // Blocks the calling thread until the response arrives, even though the method is
                // async.
                var responseMsg = client.GetAsync(uri, overrideTimeout.Token).GetAwaiter().GetResult();

                Helpers.ResponseHelper.EnsureResponseIsSuccess(responseMsg);

                string responseStr = await responseMsg.Content.ReadAsStringAsync();

                Logger?.Debug("Response body: " + responseStr);

                // Deserialize it
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseStr);
            }
            catch (System.Threading.Tasks.TaskCanceledException tcEx)
            {
                // Timeout exception
                Logger?.Error(tcEx, "Exception (" + tcEx.GetType().ToString() + ") in Get<T>: " + tcEx.Message);

                RequestFailed(System.Net.HttpStatusCode.RequestTimeout, uri.AbsoluteUri);

                throw new System.Net.Http.HttpRequestException("Timeout");
            }
            catch (System.Net.Http.HttpRequestException requestEx)
            {
                Logger?.Debug("Response: " + requestEx.Message);
                // Matches on message text, so this tag is added only when the base exception
                // message contains this English phrase.
                if (requestEx.InnerException != null && requestEx.GetBaseException().Message.Contains("A connection with the server could not be established"))
                {
                    // Data.Add throws ArgumentException if "StatusCode" is already present.
                    requestEx.Data.Add("StatusCode", HttpStatusCode.NotFound);
                }
                // "throw requestEx" resets the stack trace to this point.
                throw requestEx;
            }
            catch (Exception ex) when (!(ex is ApiHttpErrorException))
            {
                throw;
            }
        }

    /// <summary>
    /// Called with the status code and URL of a failed GET; does nothing by default.
    /// </summary>
    public virtual void RequestFailed(HttpStatusCode statusCode, string url)
    {
    }

    /// <summary>
    /// Performs Post of <paramref name="content"/> to server
    /// </summary>
    /// <param name="endpoint">The endpoint to post to</param>
    /// <param name="content">The text content to post</param>
    /// <returns></returns>
    public async Task<HttpResponseMessage> PostAsync(string endpoint, HttpContent content)
    {
      // Unlike the other calls, this does not run Init and does not check the response status.
      this.CheckConnectivity();

      var uri = ConstructUri(endpoint);


      return await this.client.PostAsync(uri, content);
    }

    /// <summary>
    /// Performs a post without caring what the response is.
    /// </summary>
    /// <param name="endpoint"></param>
    /// <returns></returns>
    public async Task Post(string endpoint)
    {
      // A null body sends a POST with no content.
      await Post(endpoint, null);
    }

    /// <summary>
    /// Performs Post to server with a content of serialized object of type TRequest
    /// </summary>
    /// <typeparam name="TRequest">The type of the request content object</typeparam>
    /// <typeparam name="TResponse">The type of the response object</typeparam>
    /// <param name="endpoint">The endpoint to post to</param>
    /// <param name="content">The instance to serialize as content of the request</param>
    /// <returns></returns>
    public async Task<TResponse> Post<TResponse, TRequest>(string endpoint, TRequest content)
    {
      return await this.Post<TResponse>(endpoint, Newtonsoft.Json.JsonConvert.SerializeObject(content));
    }

    /// <summary>
    /// Performs a POST without caring about the response.
    /// </summary>
    /// <typeparam name="TRequest"></typeparam>
    /// <param name="endpoint"></param>
    /// <param name="content"></param>
    /// <returns></returns>
    public async Task Post<TRequest>(string endpoint, TRequest content) where TRequest : class, new()
    {
      await Post(endpoint, Newtonsoft.Json.JsonConvert.SerializeObject(content));
    }

    /// <summary>
    /// Performs Post of text content to server and returns the response body
    /// </summary>
    /// <param name="endpoint">The endpoint to post to</param>
    /// <param name="content">The text content to post</param>
    /// <returns></returns>
    public async Task<string> Post(string endpoint, string content)
    {
      Init();

      var uri = ConstructUri(endpoint);

      Logger?.Debug($"Post request to Uri: {uri.AbsoluteUri}");

      // Null content sends no body, so no Content-Type header is sent.
      HttpContent contentObj = null;
      if (content != null)
        contentObj = new StringContent(content, Encoding.UTF8, "application/json");

      Logger?.Debug($"before Post request to Uri: {uri.AbsoluteUri}");

      CheckConnectivity();

            try
            {
                var responseMsg = client.PostAsync(uri, contentObj).GetAwaiter().GetResult();

                Logger?.Debug($"after Post request to Uri: {uri.AbsoluteUri}");

                if (responseMsg.IsSuccessStatusCode)
                {
                    Logger?.Debug("Response is success");
                }

                // The body is read before the status check, so error replies are logged too.
                string responseStr = await responseMsg.Content.ReadAsStringAsync();
                Logger?.Debug("Response body: " + responseStr);

                Helpers.ResponseHelper.EnsureResponseIsSuccess(responseMsg);


                return responseStr;
            }
            catch (System.Net.Http.HttpRequestException requestEx)
            {
                Logger?.Debug("Response: " + requestEx.Message);
                if (requestEx.InnerException != null && requestEx.GetBaseException().Message.Contains("A connection with the server could not be established"))
                {
                    requestEx.Data.Add("StatusCode", HttpStatusCode.NotFound);
                }
                throw;
            }
            catch (Exception ex) when (!(ex is ApiHttpErrorException))
            {
                Logger?.Error(ex, "ERROR: " + ex.Message);
                throw;
            }
        }

    public async Task<T> Post<T>(string endpoint, string content)
    {
      Init();

      var uri = ConstructUri(endpoint);

      Logger?.Debug($"Post request to Uri: {uri.AbsoluteUri}");

      HttpContent contentObj = null;
      if (content != null)
        contentObj = new StringContent(content, Encoding.UTF8, "application/json");

      Logger?.Debug($"before Post request to Uri: {uri.AbsoluteUri}");

      CheckConnectivity();

            try
            {
                var responseMsg = client.PostAsync(uri, contentObj).GetAwaiter().GetResult();

                Logger?.Debug($"after Post request to Uri: {uri.AbsoluteUri}");

                Helpers.ResponseHelper.EnsureResponseIsSuccess(responseMsg);

                Logger?.Debug("Response is success");
                    
                string responseStr = await responseMsg.Content.ReadAsStringAsync();
                Logger?.Debug("Response body: " + responseStr);

                // Deserialize it
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseStr);
            }
            catch (System.Net.Http.HttpRequestException requestEx)
            {
                Logger?.Debug("Response: " + requestEx.Message);
                if (requestEx.InnerException != null && requestEx.GetBaseException().Message.Contains("A connection with the server could not be established"))
                {
                    requestEx.Data.Add("StatusCode", HttpStatusCode.NotFound);
                }
                throw;
            }
            catch (Exception ex) when (!(ex is ApiHttpErrorException))
            {
                Logger?.Error(ex, "ERROR: " + ex.Message);
                // Any other failure, for example a timeout or a JSON parse error, reaches the caller.
                throw;
            }
        }

        /// <summary>
        /// Runs once per instance before the first GET or POST through Init.
        /// </summary>
        internal virtual void Initialize()
    {

    }

    private void Init()
    {
      if (!initialized)
      {
        this.Initialize();
        // The flag is set only after Initialize returns, so a throwing Initialize runs again on
        // the next call.
        this.initialized = true;
      }
    }

    private Uri ConstructUri(string endpoint)
    {
      // Absolute http or https endpoints skip the base address; anything else is resolved against
      // it, following the Uri rules for a leading "/".
      if (endpoint.ToLower().StartsWith("http:") || endpoint.ToLower().StartsWith("https:"))
        return new Uri(endpoint);
      else
        return new Uri(this.client.BaseAddress, endpoint);
    }

    /// <summary>
    /// Checks for network connectivity via the ConnectivityCheckService
    /// </summary>
    private void CheckConnectivity()
    {
      if (this.connectivityCheckService != null)
      {
        if (!this.connectivityCheckService.HasConnectivity)
          throw new NoConnectivityException();
      }
    }
  }
}
