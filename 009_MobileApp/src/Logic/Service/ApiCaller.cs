// Port of the MAUI generation's Logic/Services/ApiCaller.cs for the Xamarin.Forms generation (Logic.Service).
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace MobileApp.Logic.Service
{
    /// <summary>
    /// Class that provides the call mechanism to the server side web service.
    /// </summary>
    public class ApiCaller
    {
        /// <summary>
        /// The default timeout of an API call in seconds.
        /// </summary>
        public const int CallTimeoutInSeconds = 20;

        /// <summary>
        /// The long timeout of an API call in seconds.
        /// </summary>
        public const int CallTimeoutLongInSeconds = 60;

        /// <summary>
        /// A reference to the waiting call.
        /// </summary>
        private CallerWaiting call;

        /// <summary>
        /// A reference to the UI (it might have changed because of the diffirent screens).
        /// </summary>
        private WeakReference<IApiCallerDone> apiCallerDone;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiCaller"/> class.
        /// </summary>
        /// <param name="taskDone">The UI.</param>
        /// <param name="call">A waiting call.</param>
        public ApiCaller(IApiCallerDone taskDone, CallerWaiting call)
        {
            this.apiCallerDone = new WeakReference<IApiCallerDone>(taskDone);

            this.call = call;
        }

        /// <summary>
        /// Starts a thread that makes an HTTP Get call to the server side web service.
        /// </summary>
        public void Download()
        {
            this.CallDownload();
        }

        /// <summary>
        /// Starts a thread that makes an HTTP Post call to the server side web service.
        /// </summary>
        public void Upload()
        {
            this.CallUpload();
        }

        /// <summary>
        /// async void: exceptions are caught in full and reported through TaskDone, because nothing
        /// awaits this method and an escaping exception would not reach a caller.
        /// </summary>
        private async void CallDownload()
        {
            Exception raisedException = null;
            object downloaded = null;

            try
            {
                string callUrl = ExternalApi.BuildCallUrl(this.call.CallKind, this.call.Language, this.call.Parameters);

                Logger.LogDebug("Call [" + this.call.Id + "] " + this.call.CallKind + " " + callUrl);

                // A CallTimeout of zero or less, including the default -1, falls back to 20 seconds.
                int timeout = this.call.CallTimeout > 0 ? this.call.CallTimeout : CallTimeoutInSeconds;
                // The client comes from the shared helper keyed by timeout and is returned in finally
                // with the same timeout value.
                HttpClient httpClient = LogicHelper.DefaultHttpClient(timeout: timeout);

                try
                {
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));

                    using HttpResponseMessage response = await httpClient.GetAsync(callUrl);

                    if (response.IsSuccessStatusCode)
                    {
                        downloaded = await DownloadParser.ParseJson(this.call, await response.Content.ReadAsStreamAsync());
                    }
                    else
                    {
                        // Throws an HttpRequestException for the failed status so it is reported as
                        // the raised exception.
                        response.EnsureSuccessStatusCode();
                    }
                }
                finally
                {
                    LogicHelper.DisposeDefaultHttpClient(httpClient, timeout: timeout);
                }
            }
            catch (Exception e)
            {
                raisedException = e;
            }

            // The UI is held weakly; if it has been collected, the result is dropped silently.
            this.apiCallerDone.TryGetTarget(out IApiCallerDone taskDone);
            taskDone?.TaskDone(this.call, downloaded, raisedException);
        }

        /// <summary>
        /// Same flow as CallDownload but posts a JSON body built from the call kind, language and
        /// parameters.
        /// </summary>
        private async void CallUpload()
        {
            Exception raisedException = null;
            object downloaded = null;

            try
            {
                string callUrl = ExternalApi.BuildCallUrl(this.call.CallKind, this.call.Language, this.call.Parameters);

                Logger.LogDebug("Call [" + this.call.Id + "] " + this.call.CallKind + " " + callUrl);

                // The body is built before the timeout and client are set up; a failure here is
                // reported like any other exception.
                HttpContent content = new StringContent(ExternalApi.BuildCallPostContent(this.call.CallKind, this.call.Language, this.call.Parameters), Encoding.UTF8, "application/json");

                int timeout = this.call.CallTimeout > 0 ? this.call.CallTimeout : CallTimeoutInSeconds;
                HttpClient httpClient = LogicHelper.DefaultHttpClient(timeout: timeout);

                try
                {
                    using HttpResponseMessage responseMessage = await httpClient.PostAsync(callUrl, content);

                    if (responseMessage.IsSuccessStatusCode)
                    {
                        downloaded = await DownloadParser.ParseJson(this.call, await responseMessage.Content.ReadAsStreamAsync());
                    }
                    else
                    {
                        responseMessage.EnsureSuccessStatusCode();
                    }
                }
                finally
                {
                    LogicHelper.DisposeDefaultHttpClient(httpClient, timeout: timeout);
                }
            }
            catch (Exception e)
            {
                raisedException = e;
            }

            this.apiCallerDone.TryGetTarget(out IApiCallerDone taskDone);
            taskDone?.TaskDone(this.call, downloaded, raisedException);
        }
    }
}
