using Android.Net.Http;
using Android.Webkit;
using MobileApp.Translations;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;

namespace MobileApp.Platforms.Android.Controls;

/// <summary>
/// The SSL tolerant web view client.
/// </summary>
public class SSLTolerantWebViewClient : WebViewClient
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SSLTolerantWebViewClient"/> class.
    /// </summary>
    public SSLTolerantWebViewClient()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SSLTolerantWebViewClient"/> class.
    /// </summary>
    /// <param name="javaReference">Java Reference</param>
    /// <param name="transfer">Jni Handle</param>
    protected SSLTolerantWebViewClient(nint javaReference, global::Android.Runtime.JniHandleOwnership transfer)
        : base(javaReference, transfer)
    {
    }

    /// <inheritdoc/>
    public override void OnReceivedSslError(WebView? view, SslErrorHandler? handler, SslError? error)
    {
        // Let the platform handle SSL errors
        base.OnReceivedSslError(view, handler, error);
    }

    /// <inheritdoc/>
    public override bool ShouldOverrideUrlLoading(WebView? view, IWebResourceRequest? request)
    {
        // A null request or URL falls through to the base handler, which leaves loading to the web
        // view.
        if (request != null && request.Url != null)
        {
            // only switch activity for certain mailto or tel, all other will be ignored
            // otherwise a dialog about switching to a certain app appears
            if (request.Url.ToString().StartsWith("tel:") || request.Url.ToString().StartsWith("mailto:"))
            {
                // The URI is opened on the main thread, and an alert is shown there if opening
                // fails.
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    try
                    {
                        await Logic.Helpers.TelmerixHelper.OpenUri(new Uri(request.Url.ToString()));
                    }
                    catch (Exception)
                    {
                        // Any failure while opening the URI, including a malformed one, ends in
                        // this alert instead of an exception.
                        await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                    }
                });
                // Returning true stops the web view from loading tel: and mailto: links itself.
                return true;
            }
        }

        // only navigate to pdf
        if (request != null && request.Url != null && request.Url.ToString().EndsWith(".pdf"))
        {
            // The push is not awaited, so this method returns before the PDF page is shown.
            NavigationState.NavigationPage.Navigation.PushAsync(Logic.Helpers.TelmerixHelper.BuildPDFPage(null, 0, string.Empty, request.Url.ToString()));
            return true;
        }

        // Any other URL keeps the platform's default loading behaviour.
        return base.ShouldOverrideUrlLoading(view, request);
    }
}
