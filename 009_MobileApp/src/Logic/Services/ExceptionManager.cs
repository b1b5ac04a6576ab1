/*
 * Routes the outcome of a queued API call to exactly one method of its IApiCallerDone feedback,
 * deciding between success, a silent retry, a user prompt or a failure report. ManageCallResult is
 * the entry point: it handles a missing page or queue manager first, then logs any exception and
 * passes it to ManageCallExceptions. ManageCallExceptions uses IsFileNotFoundException and
 * IsNetworkException to pick a path, and sends retries back to the ApiCallerQueueManager. Alerts
 * run on the main thread, so in those paths the feedback call happens later, after the user
 * dismisses the dialog. ExceptionDetailInfo turns an exception into a short label that follows the
 * same checks as IsNetworkException.
 */
using System.Net;
using System.Net.Http;
using MobileApp.Common.Enums;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Logic.Services;
using MobileApp.Translations;
using MobileApp.Ui.Pages;

namespace MobileApp.Logic.Services;

public static class ExceptionManager
{
	/// <summary>
	/// Retry ceiling compared with ApiCallerQueueManager.RetryCount in ManageCallExceptions; a call
	/// younger than 30 seconds may still retry past it.
	/// </summary>
	public const int MaxCallRetries = 8;

	/// <summary>
	/// Exactly one feedback method is meant to run per call.
	/// </summary>
	public static void ManageCallResult(Page parent, IApiCallerDone feedback, ApiCallerQueueManager apiCaller, CallerWaiting call, object result, Exception raisedException)
	{
		// Only feedback is required; parent and apiCaller may be null, and each null case takes
		// its own shortened path below.
		ArgumentNullException.ThrowIfNull(feedback, nameof(feedback));

		// Without a page no alert can be shown, so the result goes straight to feedback with no
		// retry and no logging; a success is still reported to the queue manager.
		if (parent == null)
		{
			InitialPage.LoadingDebugLog("ExceptionManager.ManageCallResult parent == null");

			if (raisedException == null)
			{
				apiCaller?.LastCallSuccess();
				feedback.CallResultOk(call, result);
			}
			else
			{
				call.RaisedException = raisedException;
				feedback.CallInvalidResult(call, result);
			}

			return;
		}

		// The exception is logged here and does not go on to ManageCallExceptions below.
		if (apiCaller == null && raisedException != null)
		{
			InitialPage.LoadingDebugLog("ExceptionManager.ManageCallResult apiCaller == null && raisedException != null");
			call.RaisedException = raisedException;
			feedback.CallInvalidResult(call, result);
			Logger.LogError(raisedException);
			return;
		}

		// The exception is logged before ManageCallExceptions runs, so every later branch,
		// including silent retries and missing downloads, leaves one log entry.
		if (raisedException != null)
		{
			Logger.LogError(raisedException);
			ManageCallExceptions(parent, feedback, apiCaller, call, result, raisedException);
			return;
		}

		InitialPage.LoadingDebugLog("ExceptionManager.ManageCallResult raisedException == null");

		// ManageCallGeneral and ManageCallUnManagedError both return false as shown, so a call
		// without exception always reaches LastCallSuccess and then CallResultOk.
		if (ManageCallGeneral(parent, feedback, call, result)) return;

		apiCaller?.LastCallSuccess();

		if (!ManageCallUnManagedError(parent, feedback, call, result))
			feedback.CallResultOk(call, result);
	}

	private static void ManageCallExceptions(Page parent, IApiCallerDone feedback, ApiCallerQueueManager apiCaller, CallerWaiting call, object result, Exception raisedException)
	{
		// For media downloads, a missing file is reported as success with the unchanged result, so
		// the caller doesn't get an error or a retry for it.
		if (call.CallKind == CallKind.DownloadPicture || call.CallKind == CallKind.DownloadVideo || call.CallKind == CallKind.DownloadSound)
		{
			if (IsFileNotFoundException(raisedException))
			{
				feedback.CallResultOk(call, result);
				return;
			}
		}

		if (apiCaller != null && IsNetworkException(raisedException))
		{
			InitialPage.LoadingDebugLog("ExceptionManager.ManageCallExceptions apiCaller != null && IsNetworkException");

			// A retry needs online mode, no NoRetry flag, and either fewer than MaxCallRetries
			// attempts or a first request started within the last 30 seconds. For example, with
			// RetryCount 9 and a first request 10 seconds old, the call still retries; after 40
			// seconds it no longer does.
			if ((apiCaller.RetryCount < MaxCallRetries || (call.FirstRequestStartTime.HasValue && call.FirstRequestStartTime.Value > DateTime.Now.AddSeconds(-30))) &&
				LogicState.AlwaysOnline && call.NoRetry == false)
			{
				// The shared HTTP client is dropped before the retry, so the next attempt opens
				// fresh connections.
				LogicHelper.ForceDisposeDefaultHttpClient();

				call.NetworkErrorDisplayed = false;
				apiCaller.Retry(call);

				return;
			}

			// Once retries are used up, the user chooses: Retry resets the counter and requeues
			// the call, Cancel reports the failure.
			var navigationPageLocal = NavigationState.NavigationPage;

			if (navigationPageLocal != null && LogicState.AlwaysOnline)
			{
				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					if (await navigationPageLocal.DisplayAlert(GlobalResources.GeneralError, GlobalResources.NetworkError + " " + GlobalResources.NetworkErrorRetry, GlobalResources.Retry, GlobalResources.Cancel))
					{
						call.NetworkErrorDisplayed = false;
						// RetryReset comes before Retry so that this requeued call gets a fresh
						// set of silent retries.
						apiCaller.RetryReset();
						apiCaller.Retry(call);
					}
					else
					{
						feedback.CallInvalidResult(call, result);
					}
				});

				return;
			}

			// With no navigation page, or when offline, the failure is reported right away
			// together with the retry count reached.
			call.RetriesCount = apiCaller.RetryCount;
			call.RaisedException = raisedException;
			feedback.CallInvalidResult(call, result);
		}

		else
		{
			// Any other exception shows a generic network alert on the main thread; the failure is
			// reported only after the alert closes, and NetworkErrorDisplayed tells the caller an
			// alert was already shown.
			UiHelper.BeginInvokeOnMainThreadSafe(async () =>
			{
				var navigationPageLocal = NavigationState.NavigationPage;
				InitialPage.LoadingDebugLog("ExceptionManager.ManageCallExceptions navigationPageLocal = " + (navigationPageLocal != null));

				if (navigationPageLocal != null)
				{
					await navigationPageLocal.DisplayAlert(GlobalResources.GeneralError, GlobalResources.NetworkError, GlobalResources.Continue);

					if (call != null) call.NetworkErrorDisplayed = true;

					call.RaisedException = raisedException;
					feedback.CallInvalidResult(call, result);
				}
				else
				{
					call.RaisedException = raisedException;
					feedback.CallInvalidResult(call, result);
				}
			});
		}

	}

	/// <summary>
	/// Shows the message plus ExceptionDetailInfo on the navigation page, or on the app main page
	/// if there is none; with neither page, or with a null exception, nothing is shown.
	/// </summary>
	private static async Task DisplayCallExcept(string message, Exception exception)
	{
		if (exception == null)
		{
			return;
		}

		var rootPage = NavigationState.NavigationPage;

		if (rootPage != null)
		{
			await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, message + ExceptionDetailInfo(exception), GlobalResources.Continue);
		}
		else if (App.AppMainPage != null)
		{
			await App.AppMainPage.DisplayAlert(GlobalResources.GeneralError, message + ExceptionDetailInfo(exception), GlobalResources.Continue);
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

	/// <summary>
	/// HTTP statuses that IsNetworkException counts as network failures and that
	/// ExceptionDetailInfo names; shared by both, so a change here affects retries and labels
	/// together.
	/// </summary>
	private static List<HttpStatusCode> retryCodes = new List<HttpStatusCode>(new HttpStatusCode[] { HttpStatusCode.BadRequest, HttpStatusCode.NotFound, HttpStatusCode.RequestTimeout, HttpStatusCode.InternalServerError, HttpStatusCode.BadGateway, 
		HttpStatusCode.ServiceUnavailable, HttpStatusCode.GatewayTimeout });

	/// <summary>
	/// Determine if the exception should indicate a network failure, and we should silently retry
	/// </summary>
	/// <param name="raisedException"></param>
	/// <returns></returns>
	internal static bool IsNetworkException(Exception raisedException)
	{
		// An exception with exactly this message is treated as a network failure, which makes the
		// retry path reachable without a real outage.
		if (raisedException.Message == "Simulated network exception")
		{
			return true;
		}

		if (raisedException is HttpRequestException httpException)
		{
			// These tests match the message text, not a status property, so any
			// HttpRequestException whose message contains "404" or "hostname" is retried.
			if (httpException.Message.Contains("404"))
			{
				return true;
			}

			if (httpException.Message.Contains("hostname"))
			{
				return true;
			}

			if (httpException.InnerException is System.Net.Sockets.SocketException)
			{
				return true;
			}

			if (httpException.InnerException is IOException)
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

		// Platform exceptions are recognised by type name: any type, or direct inner type, whose
		// name contains JAVA.NET or JAVA.IO counts as a network failure.
		if (raisedException.GetType().ToString().ToUpperInvariant().Contains("JAVA.NET") ||
			(raisedException.InnerException != null && raisedException.InnerException.GetType().ToString().ToUpperInvariant().Contains("JAVA.NET")))
		{
			return true;
		}

		if (raisedException.GetType().ToString().ToUpperInvariant().Contains("JAVA.IO") ||
			(raisedException.InnerException != null && raisedException.InnerException.GetType().ToString().ToUpperInvariant().Contains("JAVA.IO")))
		{
			return true;
		}

		// A WebException is looked for on the exception and then on its direct inner exception. A
		// non-success status without a response always counts; with a response, only codes in
		// retryCodes do.
		var webException = raisedException as WebException;

		if (webException == null)
		{
			if (raisedException.InnerException != null)
			{
				webException = raisedException.InnerException as WebException;
			}
		}

		if (webException != null)
		{
			if (webException.Status != WebExceptionStatus.Success)
			{
				var webResponse = webException.Response as HttpWebResponse;

				if (webResponse != null)
				{
					if (retryCodes.Contains(webResponse.StatusCode))
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Determine extra info, useful for server log debug
	/// </summary>
	/// <param name="exception"></param>
	/// <returns></returns>
	public static string ExceptionDetailInfo(Exception exception)
	{
		// Follows the same order of checks as IsNetworkException and returns the label for the
		// first match, e.g. a WebException with a ServiceUnavailable response gives "WebException
		// ServiceUnavailable".
		if (exception == null)
		{
			return string.Empty;
		}

		var webException = exception as WebException;

		if (webException == null)
		{
			if (exception.InnerException != null)
			{
				webException = exception.InnerException as WebException;
			}
		}

		if (exception is HttpRequestException httpException)
		{
			if (httpException.Message.Contains("404"))
			{
				return $"{nameof(HttpRequestException)} 404";
			}
		}

		if (exception is TimeoutException)
		{
			return nameof(TimeoutException);
		}

		if (exception is OperationCanceledException)
		{
			return nameof(OperationCanceledException);
		}

		if (exception is TaskCanceledException)
		{
			return nameof(TaskCanceledException);
		}

		if (exception.GetType().ToString().ToUpperInvariant().Contains("JAVA.NET") ||
			(exception.InnerException != null && exception.InnerException.GetType().ToString().ToUpperInvariant().Contains("JAVA.NET")))
		{
			return exception.GetType().ToString().ToUpperInvariant() + "/" + (exception.InnerException != null ? exception.InnerException.GetType().ToString().ToUpperInvariant() : string.Empty);
		}

		if (exception.GetType().ToString().ToUpperInvariant().Contains("JAVA.IO") ||
			(exception.InnerException != null && exception.InnerException.GetType().ToString().ToUpperInvariant().Contains("JAVA.IO")))
		{
			return exception.GetType().ToString().ToUpperInvariant() + "/" + (exception.InnerException != null ? exception.InnerException.GetType().ToString().ToUpperInvariant() : string.Empty);
		}

		if (webException != null)
		{
			if (webException.Status != WebExceptionStatus.Success)
			{
				var webResponse = webException.Response as HttpWebResponse;

				if (webResponse != null)
				{
					if (retryCodes.Contains(webResponse.StatusCode))
					{
						return $"{nameof(WebException)} {webResponse.StatusCode.ToString()}";
					}
				}
				else
				{
					return $"{nameof(WebException)} no response";
				}
			}
			// Reached for a WebException with Success status or with a response code outside
			// retryCodes.
			return $"{nameof(WebException)} status = {webException.Status.ToString()}";
		}

		// The fallback joins the outer and inner type names with no separator.
		return exception.GetType().ToString() + (exception.InnerException != null ? exception.InnerException.GetType().ToString() : string.Empty);
	}

	/// <summary>
	/// Determine if the exception should indicate a missing file
	/// 
	/// Those errors will not be logged
	/// </summary>
	/// <param name="raisedException"></param>
	/// <returns></returns>
	internal static bool IsFileNotFoundException(Exception raisedException)
	{
		// A WebException response of BadRequest or NotFound counts as a missing file; other codes,
		// and failures with no response, don't.
		var webException = raisedException as WebException;

		if (webException != null && webException.Status != WebExceptionStatus.Success)
		{
			var webResponse = webException.Response as HttpWebResponse;

			if (webResponse != null)
			{
				if (webResponse.StatusCode == HttpStatusCode.BadRequest || webResponse.StatusCode == HttpStatusCode.NotFound)
				{
					return true;
				}
			}
		}

		// An HttpRequestException counts as a missing file when the server answered with a status
		// code; a failed connection carries none.
		if (raisedException is HttpRequestException httpException && httpException.StatusCode != null)
		{
			return true;
		}

		return false;
	}
}
