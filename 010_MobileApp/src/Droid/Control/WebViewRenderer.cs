/*
 * Configures the Android WebView behind WebViewer elements: wide-viewport scaling, a JavaScript
 * bridge the shared code can await, a chrome client chosen by the element's flags, and a custom
 * WebViewClient. That client cancels pages with certificate errors, hands tel: and mailto: links
 * to the helper's OpenUri, and opens addresses ending in .pdf as a pushed PDF page. Clients are
 * installed only while webClient is unset, whereas the bridge is assigned on every new WebViewer.
 * JavascriptCallback turns the WebView's result into the string the bridge returns.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Net.Http;
using Android.Runtime;
using Android.Webkit;
using MobileApp.Ui.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using WebView = Xamarin.Forms.WebView;
using MobileApp.Ui.Container;
using MobileApp.Helpers;
using MobileApp.Resources;

namespace MobileApp.Droid.Control
{
    public class WebViewRender : WebViewRenderer
    {
        private Context context;
        private SSLTolerantWebViewClient webClient;

        public WebViewRender(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            var webViewer = e.NewElement as WebViewer;

            if (webViewer != null)
            {
                if (Control != null)
                {
                    Control.Settings.UseWideViewPort = true;
                    // SetInitialScale takes a percentage, so 1 asks for the smallest scale.
                    Control.SetInitialScale(1);
                }

                // Bridges the asynchronous WebView callback to a Task. It waits on a background
                // thread for the callback to signal. If there is no control or the call throws,
                // reset is set at once and an empty response is returned.
                webViewer.EvaluateJavascript = async (js) =>
                {
                    System.Threading.ManualResetEvent reset = new System.Threading.ManualResetEvent(false);
                    string response = string.Empty;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            if (Control == null)
                                reset.Set();
                            Control?.EvaluateJavascript(js, new JavascriptCallback((r) =>
                            {
                                response = r;
                                reset.Set();
                            }));
                        }
                        catch (Exception)
                        {
                            reset.Set();
                        }
                    });

                    // WaitOne blocks a pool thread, so neither the caller nor the main thread,
                    // which must run the callback, is blocked.
                    await System.Threading.Tasks.Task.Run(() =>
                    {
                        reset.WaitOne();
                    });

                    return response;
                };

                // True on the first attach of this renderer or after Dispose has cleared the
                // client.
                if (webClient == null)
                {
                    // GeoWebChrome takes precedence over FullScreenEnableWebChrome; both enable
                    // JavaScript, and the geolocation choice also enables geolocation.
                    if (webViewer.GeoWebChrome)
                    {
                        Control.Settings.JavaScriptEnabled = true;
                        Control.Settings.SetGeolocationEnabled(true);
                        WebChromeClient webChromeClient = new GeoWebChromeClient();
                        Control.SetWebChromeClient(webChromeClient);
                    }
                    else if (webViewer.FullScreenEnableWebChrome)
                    {
                        Control.Settings.JavaScriptEnabled = true;
                        WebChromeClient webChromeClient = new WebViewExtendedRenderer.FullScreenEnableWebChromClient();
                        Control.SetWebChromeClient(webChromeClient);
                    }
                    else
                    {
                        WebChromeClient webChromeClient = new CustomWebChromeClient();
                        Control.SetWebChromeClient(webChromeClient);
                    }

                    // Multiple-window support is turned on whichever chrome client was chosen.
                    Control.Settings.SetSupportMultipleWindows(true);

                    webClient = new SSLTolerantWebViewClient(this);
                    Control.SetWebViewClient(webClient);

                    //HttpHeader
                    if (webViewer.HttpHeaderParameter != null
                        && webViewer.HttpHeaderUrl != null
                        && string.Equals(Control.Url, webViewer.HttpHeaderUrl, StringComparison.InvariantCulture))
                    {
                        webViewer.HttpHeaderRequestReloaded = true;

                        var parameter = webViewer.HttpHeaderParameter;
                        Control.LoadUrl(Control.Url, parameter);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the WebViewClient along with the renderer and clears the field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (webClient != null)
                {
                    webClient.Dispose();
                }

                webClient = null;
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// WebViewClient installed by WebViewRender; it keeps the Forms navigation behaviour except for
    /// certificate errors and the link types handled below.
    /// </summary>
    internal class SSLTolerantWebViewClient : FormsWebViewClient
    {
        public SSLTolerantWebViewClient(WebViewRenderer renderer) : base(renderer)
        {
        }

        /// <summary>
        /// Constructor the Xamarin.Android runtime uses to wrap an existing Java instance.
        /// </summary>
        protected SSLTolerantWebViewClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnReceivedSslError(Android.Webkit.WebView view, Android.Webkit.SslErrorHandler handler, SslError error)
        {
            // Cancels the load on any certificate error, so that page is not shown.
            handler.Cancel();
        }

        /// <summary>
        /// Returning true keeps the WebView from loading the address itself.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
        {
            if (request != null && request.Url != null)
            {
                if (request.Url.ToString().StartsWith("tel:") || request.Url.ToString().StartsWith("mailto:"))
                {
                    try
                    {
                        // If opening fails, including on a malformed address, a general-error
                        // alert is shown on the navigation page; the WebView still does not load
                        // the link.
                        TelmerixHelper.OpenUri(new Uri(request.Url.ToString()));
                    }
                    catch (System.Exception ex)
                    {
                        NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                    }

                    return true;
                }
            }

            if (request != null && request.Url != null)
            {
                // Matching is on the whole address text, so an address with anything after ".pdf"
                // is not caught here; the push onto the navigation stack is not awaited.
                if (request.Url.ToString().EndsWith(".pdf"))
                {
                    NavigationState.NavigationPage.Navigation.PushAsync(TelmerixHelper.BuildPDFPage(0, string.Empty, request.Url.ToString()));
                    return true;
                }
            }

            return base.ShouldOverrideUrlLoading(view, request);
        }
    }

    /// <summary>
    /// Receives the evaluateJavascript result, which the WebView returns JSON-encoded, and forwards
    /// it as a string.
    /// </summary>
    class JavascriptCallback : Java.Lang.Object, IValueCallback
    {
        Action<string> callback;

        public JavascriptCallback(Action<string> callback)
        {
            this.callback = callback;
        }

        public void OnReceiveValue(Java.Lang.Object value)
        {
            string response = System.Convert.ToString(value);
            // A string result arrives wrapped in double quotes; when it contains "http" the first
            // and last characters are dropped so the address comes back bare, while other results
            // keep their quotes.
            if (response != null && response.Contains("http"))
                response = response.Substring(1, response.Length - 2);

            callback?.Invoke(response);
        }
    }
}
