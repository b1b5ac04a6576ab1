/*
 * Builds the Android WebView behind the custom web view control. It turns on a wide viewport,
 * JavaScript and automatic window opening, and turns off support for multiple windows. It then
 * installs one chrome client chosen from the control's flags, and installs the
 * certificate-tolerant web view client. Last, if the control carries extra HTTP headers for the
 * URL already loaded, it loads that URL again with those headers and marks the control as
 * reloaded.
 */
using System;
using Android;
using Android.Annotation;
using Android.Content;
using Android.Webkit;
using Android.Widget;
using Java.Lang;
using MobileApp.Ui.Customs;
using Microsoft.Extensions.Http;
using Microsoft.Maui.Handlers;
using MobileApp.Platforms.Android.Controls;
using WebView = Android.Webkit.WebView;

namespace MobileApp.Platforms.Android.Handlers
{
    public class CustomWebViewHandler : Microsoft.Maui.Handlers.WebViewHandler
    {

        protected override WebView CreatePlatformView()
        {
            var webView = base.CreatePlatformView();
            webView.Settings.UseWideViewPort = true;
            // The value is a percentage. Any non-zero value replaces the default scale the WebView
            // would work out from the wide viewport setting.
            webView.SetInitialScale(1);

            // Zablokowanie ustawiania dodatkowych okien (przyczyna pustej strony na niektórych urządzeniach)
            webView.Settings.SetSupportMultipleWindows(false);
            webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            webView.Settings.JavaScriptEnabled = true;
            var webview = VirtualView as ICustomWebView;

            // Geolocation takes precedence: if both flags are set, only the geolocation client is
            // installed, and the full-screen flag is ignored.
            if (((ICustomWebView)VirtualView).GeoWebChrome)
            {
                // Media autoplay without a user gesture and geolocation are enabled only in this
                // branch, so the other clients run with the WebView defaults for both.
                webView.Settings.MediaPlaybackRequiresUserGesture = false;
                webView.Settings.SetGeolocationEnabled(true);
                var client = new GeoWebChromeClient();
                webView.SetWebChromeClient(client);
            }
            else if (((ICustomWebView)VirtualView).FullScreenEnableWebChrome)
            {
                webView.Settings.JavaScriptEnabled = true;
                var client = new FullScreenEnableWebChromeClient();
                webView.SetWebChromeClient(client);
            }
            else
            {
                var client = new CustomWebChromeClient();
                webView.SetWebChromeClient(client);
            }

            // Tolerowanie certyfikatów self-signed + obsługa pobierania plików z załącznikiem
            webView.SetWebViewClient(new SSLTolerantWebViewClient());

            if (webview != null)
            {
                if (
                    webview.HttpHeaderParameter != null &&
                    webview.HttpHeaderUrl != null &&
                    string.Equals(webView.Url, webview.HttpHeaderUrl, StringComparison.OrdinalIgnoreCase))
                {
                    // The flag is set before the reload starts, so anything reacting to the
                    // replayed navigation already sees it as true.
                    webview.HttpHeaderRequestReloaded = true;
                    // odtwórz request bez powodowania wykonania trasowania aktualnej strony - blokada pętli
                    var httpHeaderParameter = webview.HttpHeaderParameter;
                    // This LoadUrl overload sends the dictionary's entries as extra request
                    // headers for this one load only; later navigations do not carry them.
                    webView.LoadUrl(webView.Url, httpHeaderParameter);
                }
            }

            return webView;
        }
    }
}
