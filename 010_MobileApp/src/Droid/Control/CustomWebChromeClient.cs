/*
 * Handles requests from web content to open a new window by creating a child WebView inside the
 * requesting view and handing it back through the message's WebViewTransport.
 */
using Android.Views;
using Android.Webkit;

namespace MobileApp.Droid.Control
{
    public class CustomWebChromeClient : WebChromeClient
    {
        public override bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Android.OS.Message resultMsg)
        {
            return OnCreateWindowTargetSafe(view, isDialog, isUserGesture, resultMsg);
        }

        public static bool OnCreateWindowTargetSafe(WebView view, bool isDialog, bool isUserGesture, Android.OS.Message resultMsg)
        {
            var newWebView = new WebView(MobileApp.Droid.MainActivity.Instance);
            view.AddView(newWebView);
            // The new view must be set on the transport carried in resultMsg.Obj before
            // SendToTarget delivers the message.
            var transport = (WebView.WebViewTransport)resultMsg.Obj;
            transport.WebView = newWebView;
            resultMsg.SendToTarget();

            // Set the client so that the page attempts to load in the new 'webview'
            newWebView.SetWebViewClient(view.WebViewClient);

            // Returning true reports that a window was created for the request.
            return true;
        }
    }
}
