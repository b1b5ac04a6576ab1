using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Resources;
using MobileApp.Common;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Ui.Container;
using Plugin.Connectivity;
using Xamarin.Forms;
using System.Net;
using System.Net.Http;

namespace MobileApp.Ui.Helper
{
    public static class ExceptionManager
    {
        /// <summary>
        /// Automatic retries of network errors stop at 5, after which the user is asked.
        /// </summary>
        private const int MaxCallRetries = 5;
        private static List<HttpStatusCode> retryCodes = new List<HttpStatusCode>
        {
            HttpStatusCode.BadRequest, // 400 : Is also generated in cases where it's not retriable (display error message to user ?)
            HttpStatusCode.NotFound, // 404
            HttpStatusCode.RequestTimeout, // 408
            HttpStatusCode.InternalServerError, // 500
            HttpStatusCode.BadGateway, // 502
            HttpStatusCode.ServiceUnavailable, // 503
            HttpStatusCode.GatewayTimeout // 504
        };

        public static void ManageCallResult(Page parent, IApiCallerDone feedback, ApiCallerQueueManager apiCaller, CallerWaiting call, object result, Exception raisedException)
        {
            if (feedback == null)
            {
                throw new ArgumentNullException(nameof(feedback));
            }

            // Without a parent page no alert is shown: a success reports ok and any exception
            // reports invalid.
            if (parent == null)
            {
                if (raisedException == null)
                {
                    if (apiCaller != null)
                    {
                        apiCaller.LastCallSuccess();
                    }
                    feedback.CallResultOk(call, result);
                }
                else
                {
                    feedback.CallInvalidResult(call, result);
                }
                return;
            }
            /*
             * Question: il faut gérer le cas d'erreur quand le call vient de l'exterieur ?
             * En fait si les call sont detachés, pour le moment les exceptions ne doivent pas etre affichées
             */
            if (apiCaller == null && raisedException != null)
            {
                feedback.CallInvalidResult(call, result);
                return;
            }

            if (raisedException != null)
            {
                Logger.LogError(raisedException);
                ManageCallExceptions(parent, feedback, apiCaller, call, result, raisedException);
                return;
            }

            // Returns false, so this always continues.
            if (ManageCallGeneral(parent, feedback, call, result))
            {
                return;
            }

            if (apiCaller != null)
            {
                apiCaller.LastCallSuccess();
            }
            // Returns false, so a call without an exception always ends in CallResultOk.
            if (!ManageCallUnManagedError(parent, feedback, call, result))
            {
                feedback.CallResultOk(call, result);
            }
        }

        private static void ManageCallExceptions(Page parent, IApiCallerDone feedback, ApiCallerQueueManager apiCaller, CallerWaiting call, 
            object result, Exception raisedException)
        {
            // Special case for downloads: we intercept not found to avoid retry and not displaying network error.
            // We send resulting error as event, the provider can react if he expects a file that should have been here.
            if (call.CallKind == CallKind.DownloadPicture || call.CallKind == CallKind.DownloadVideo ||
                call.CallKind == CallKind.DownloadSound)
            {
                if (IsFileNotFoundException(raisedException))
                {
                    if (feedback != null)
                    {
                        feedback.CallResultOk(call, result);
                    }
                    return;
                }
            }

            if (apiCaller != null && IsNetworkException(raisedException))
            {
                // An automatic retry needs retries left, online mode, a retriable call and a live
                // connection; otherwise the user chooses.
                if (apiCaller.RetryCount < MaxCallRetries && LogicState.AlwaysOnline && !call.NoRetry && CrossConnectivity.Current.IsConnected)
                {
                    // In case we find another way to have a retry list and an apiCall inside apicall, recall may be 
                    // relative to this one.
                    call.NetworkErrorDisplayed = false;
                    apiCaller.Retry(call);
                }
                else
                {
                    if (NavigationState.NavigationPage != null && LogicState.AlwaysOnline)
                    {
                        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                        {
                            if (await NavigationState.NavigationPage.DisplayAlert(GlobalResources.NetworkError, GlobalResources.NetworkErrorRetry,
                                GlobalResources.Retry, GlobalResources.Cancel))
                            {
                                call.NetworkErrorDisplayed = false;
                                // When the user asks to retry, the count resets, so another full
                                // set of automatic retries follows.
                                apiCaller.RetryReset();
                                apiCaller.Retry(call);
                            }
                            else
                            {
                                if (feedback != null)
                                {
                                    feedback.CallInvalidResult(call, result);
                                }
                            }
                        });
                    }
                    else
                    {
                        if (feedback != null)
                        {
                            feedback.CallInvalidResult(call, result);
                        }
                    }
                }
            }
            else
            {
                // Errors that are not network errors, or calls without a queue manager, get a
                // single alert and then are reported invalid.
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    if (NavigationState.NavigationPage != null)
                    {
                        await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.NetworkError, GlobalResources.Continue);
                        if (call != null)
                        {
                            call.NetworkErrorDisplayed = true;
                        }
                        if (feedback != null)
                        {
                            feedback.CallInvalidResult(call, result);
                        }
                    }
                    else
                    {
                        if (feedback != null)
                        {
                            feedback.CallInvalidResult(call, result);
                        }
                    }
                });
            }
        }

        private static bool ManageCallGeneral(Page parent, IApiCallerDone feedback, CallerWaiting call, object result)
        {
            return false;
        }

        private static bool ManageCallUnManagedError(Page parent, IApiCallerDone feedback, CallerWaiting call, object result)
        {
            return false;
        }

        internal static bool IsNetworkException(Exception raisedException)
        {
            // Only one level of InnerException is checked for a WebException.
            WebException webException = raisedException as WebException;
            if (webException == null && raisedException.InnerException != null)
            {
                webException = raisedException.InnerException as WebException;
            }
            HttpRequestException httpException = raisedException as HttpRequestException;
            if (httpException != null)
            {
                // Hack, in some cases we have a http exception with "unauthorized" because call is in error.
                // But using call.HasValidApiSettings doesn't work because we also have
                // retry when calling WaitingPage for a login. So we move the code in the Api execution.
                if (httpException.Message.Contains("404"))
                {
                    return true;
                }
            }
            if (raisedException is TimeoutException)
            {
                return true;
            }
            if (raisedException is OperationCanceledException)
            {
                return true;
            }
            if (raisedException is TaskCanceledException)
            {
                return true;
            }
            // Android network and IO exception types are matched by type name, since they are not
            // .NET types.
            if (raisedException.GetType().ToString().ToUpperInvariant().Contains("JAVA.NET")) // Android
            {
                return true;
            }
            if (raisedException.GetType().ToString().ToUpperInvariant().Contains("JAVA.IO")) // Android
            {
                // We may also catch file errors for local files...
                return true;
            }
            if (webException != null)
            {
                // In case of response received from server
                // We check which status are retriable or needs a message to user.
                if (webException.Status != WebExceptionStatus.Success)
                {
                    HttpWebResponse webResponse = webException.Response as HttpWebResponse;
                    // A WebException without an HTTP response, such as a connection failure, is
                    // always retried.
                    if (webResponse != null)
                    {
                        if (retryCodes.Contains(webResponse.StatusCode))
                        {
                            return true;
                        }
                        // When this point is reached, its a final error that will be sent to the controller.
                    }
                    else
                    {
                        // In another kind of status error, we retry, but display the network error message if too
                        // many retries.
                        return true;
                    }
                }
            }
            return false;
        }

        internal static bool IsFileNotFoundException(Exception raisedException)
        {
            WebException webException = raisedException as WebException;
            if (webException != null)
            {
                if (webException.Status != WebExceptionStatus.Success)
                {
                    HttpWebResponse webResponse = webException.Response as HttpWebResponse;
                    if (webResponse != null)
                    {
                        if (webResponse.StatusCode == HttpStatusCode.BadRequest)
                        {
                            return true;
                        }
                        if (webResponse.StatusCode == HttpStatusCode.NotFound)
                        {
                            return true;
                        }
                    }
                }
            }
            // Every HttpRequestException counts as file-not-found, regardless of status.
            if (raisedException is HttpRequestException)
            {
                // Hack: this is when the api has an exception and returns an html 50x code, we consider this a file not found
                // for wowza vod access.
                return true;
            }
            return false;
        }
    }
}
