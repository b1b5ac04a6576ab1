// Stand-in for Mono.Android's Android.Webkit namespace: a web view that keeps its settings, clients and the
// page it was asked to load, and tells its client when that page is loaded (no browser engine is rebuilt);
// MIME types come from a table of common extensions.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1, CompatibilityMode = 2 }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool UseWideViewPort { get; set; }
        public int TextZoom { get; set; } = 100;
        public bool LoadWithOverviewMode { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public MixedContentHandling MixedContentMode { get; set; } = MixedContentHandling.NeverAllow;
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android) AppleWebKit/537.36 (KHTML, like Gecko) Mobile";
        public PluginState CurrentPluginState { get; private set; } = PluginState.Off;
        public bool SupportMultipleWindows { get; private set; }
        public bool GeolocationEnabled { get; private set; }
        public void SetPluginState(PluginState state) => CurrentPluginState = state;
        public void SetSupportMultipleWindows(bool support) => SupportMultipleWindows = support;
        public void SetGeolocationEnabled(bool flag) => GeolocationEnabled = flag;
        public void SetSupportZoom(bool support) { }
        public CacheModes CacheMode { get; set; }
        public void SetRenderPriority(RenderPriority priority) { }
        public enum RenderPriority { Normal = 0, High = 1, Low = 2 }

        public sealed class PluginState : Java.Lang.Object
        {
            PluginState(string name) { Name = name; }
            public string Name { get; }
            public static PluginState On { get; } = new PluginState("ON");
            public static PluginState Off { get; } = new PluginState("OFF");
            public static PluginState OnDemand { get; } = new PluginState("ON_DEMAND");
        }
    }

    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; private set; } = new WebViewClient();
        public WebChromeClient WebChromeClient { get; private set; }
        public virtual string Url { get; private set; }
        /// <summary>The HTML last loaded with LoadData or LoadDataWithBaseURL.</summary>
        public string Data { get; private set; }
        /// <summary>
        /// The content height is always 0 in this stub. On Android it is the laid-out height of the
        /// page.
        /// </summary>
        public int ContentHeight => 0;
        public float Scale => 1f;
        readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        readonly List<string> history = new List<string>();

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => interfaces[interfaceName] = obj;
        public void RemoveJavascriptInterface(string interfaceName) => interfaces.Remove(interfaceName);

        public virtual void LoadUrl(string url)
        {
            if (url != null && url.StartsWith("javascript:")) { ScriptEngine?.Invoke(this, url.Substring(11)); return; }
            if (WebViewClient.ShouldOverrideUrlLoading(this, url)) return;
            Data = null;
            Navigate(url);
        }
        public virtual void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => LoadUrl(url);
        public void LoadData(string data, string mimeType, string encoding) { Data = data; Navigate("data:" + mimeType); }
        /// <summary>
        /// The encoding and historyUrl arguments are ignored in this stub. Android records
        /// historyUrl as the history entry for the page.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Data = data; Navigate(baseUrl ?? "about:blank"); }
        void Navigate(string url)
        {
            Url = url;
            Document = null;
            history.Add(url);
            // Both page callbacks run synchronously inside the load call, with no favicon. On
            // Android, LoadUrl returns first and the callbacks arrive later on the UI thread.
            WebViewClient.OnPageStarted(this, url, null);
            WebViewClient.OnPageFinished(this, url);
        }
        public bool CanGoBack() => history.Count > 1;
        public void GoBack()
        {
            if (!CanGoBack()) return;
            history.RemoveAt(history.Count - 1);
            var url = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            Navigate(url);
        }
        public void Reload() { if (Url != null) { history.RemoveAt(history.Count - 1); Navigate(Url); } }
        public void StopLoading() { }
        public void SetInitialScale(int scaleInPercent) { }
        public void ClearCache(bool includeDiskFiles) { }
        public void ClearHistory() => history.Clear();
        /// <summary>
        /// The script is never run in this stub, and the callback always gets the string "null".
        /// Android runs the script in the page and passes its result as JSON.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue(new Java.Lang.String("null"));
        public void OnPause() { }
        public void OnResume() { }
        public void Destroy() { }
        public static void SetWebContentsDebuggingEnabled(bool enabled) { }

        /// <summary>Writes the page's HTML to the print job (the page is not rendered).</summary>
        public Android.Print.PrintDocumentAdapter CreatePrintDocumentAdapter(string documentName) => new HtmlPrintAdapter(documentName, Data ?? "");

        sealed class HtmlPrintAdapter : Android.Print.PrintDocumentAdapter
        {
            readonly string name, html;
            public HtmlPrintAdapter(string name, string html) { this.name = name; this.html = html; }
            public override void OnLayout(Android.Print.PrintAttributes oldAttributes, Android.Print.PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras)
                => callback.OnLayoutFinished(new Android.Print.PrintDocumentInfo.Builder(name).Build(), true);
            /// <summary>
            /// Only the stored HTML is written to destination.Path. The requested pages and the
            /// cancellation signal are ignored, whereas Android's adapter writes the rendered page.
            /// </summary>
            public override void OnWrite(Android.Print.PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback)
            {
                System.IO.File.WriteAllText(destination.Path, html);
                callback.OnWriteFinished(pages);
            }
        }

        public class WebViewTransport : Java.Lang.Object
        {
            public WebView WebView { get; set; }
        }

        // The device's browser engine (a device stand-in sets it) runs a script (a javascript: address) in the page
        // and reads the page into Document; without one scripts are ignored.
        public static Action<WebView, string> ScriptEngine;
        /// <summary>The page as the device's engine read it; null until it has (a new page clears it).</summary>
        public object Document { get; set; }
        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => interfaces;
        /// <summary>The user follows a link of the page: the client may take it over, else the view goes there.</summary>
        public void FollowLink(string url) { if (!WebViewClient.ShouldOverrideUrlLoading(this, url)) { Data = null; Navigate(url); } }
    }

    public interface IValueCallback : IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
        string Method { get; }
        IDictionary<string, string> RequestHeaders { get; }
    }

    public class WebResourceError : Java.Lang.Object
    {
        public Java.Lang.ICharSequence Description { get; set; }
        public ClientError ErrorCode { get; set; }
    }

    public enum CacheModes { Default = -1, Normal = 0, CacheElseNetwork = 1, NoCache = 2, CacheOnly = 3 }

    public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8 }

    public class SslErrorHandler : Java.Lang.Object
    {
        public bool? Proceeded { get; private set; }
        public void Proceed() => Proceeded = true;
        public void Cancel() => Proceeded = false;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        protected WebViewClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) => handler.Cancel();
        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient() { }
        protected WebChromeClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) => false;
        public virtual void OnShowCustomView(View view, ICustomViewCallback callback) { }
        public virtual void OnShowCustomView(View view, [GeneratedEnum] Android.Content.PM.ScreenOrientation requestedOrientation, ICustomViewCallback callback) => OnShowCustomView(view, callback);
        public virtual void OnHideCustomView() { }
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
        public virtual void OnPermissionRequest(PermissionRequest request) { }

        public interface ICustomViewCallback : IJavaObject
        {
            void OnCustomViewHidden();
        }

        public abstract class FileChooserParams : Java.Lang.Object
        {
            public abstract Intent CreateIntent();
        }

        public virtual Android.Graphics.Bitmap DefaultVideoPoster => null;
    }

    public class PermissionRequest : Java.Lang.Object
    {
        /// <summary>
        /// In this stub there are never any requested resources, and Grant and Deny do nothing.
        /// Android lists the resources the page asked for and passes on the decision.
        /// </summary>
        public string[] GetResources() => new string[0];
        public void Grant(string[] resources) { }
        public void Deny() { }
    }

    public static class GeolocationPermissions
    {
        public interface ICallback : IJavaObject
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }

    public class CookieManager : Java.Lang.Object
    {
        readonly Dictionary<string, List<string>> cookies = new Dictionary<string, List<string>>();
        public static CookieManager Instance { get; } = new CookieManager();
        public void SetAcceptCookie(bool accept) { }
        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) { }
        /// <summary>
        /// Cookies are kept per host only. Everything after the first ';' (path, domain, expiry) is
        /// dropped, whereas Android honors those attributes. SetAcceptCookie is ignored, so cookies
        /// are always stored.
        /// </summary>
        public void SetCookie(string url, string value)
        {
            var host = new Uri(url).Host;
            if (!cookies.TryGetValue(host, out var list)) cookies[host] = list = new List<string>();
            var name = value.Split('=')[0];
            list.RemoveAll(c => c.Split('=')[0] == name);
            list.Add(value.Split(';')[0]);
        }
        public string GetCookie(string url) => cookies.TryGetValue(new Uri(url).Host, out var list) ? string.Join("; ", list) : null;
        public void RemoveAllCookies(IValueCallback callback) { cookies.Clear(); callback?.OnReceiveValue(true); }
        public void RemoveAllCookie() => cookies.Clear();
        public void Flush() { }
    }

    public sealed class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// Only the extensions listed here are known, and any other gives null. Android's map
        /// covers many more types.
        /// </summary>
        static readonly Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["pdf"] = "application/pdf", ["png"] = "image/png", ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["gif"] = "image/gif",
            ["txt"] = "text/plain", ["html"] = "text/html", ["htm"] = "text/html", ["csv"] = "text/comma-separated-values",
            ["xml"] = "text/xml", ["json"] = "application/json", ["zip"] = "application/zip", ["mp4"] = "video/mp4", ["mp3"] = "audio/mpeg",
            ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
        };

        MimeTypeMap() { }
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public string GetMimeTypeFromExtension(string extension) => extension != null && types.TryGetValue(extension, out var t) ? t : null;

        public string GetExtensionFromMimeType(string mimeType)
        {
            foreach (var kv in types) if (kv.Value == mimeType) return kv.Key;
            return null;
        }

        public static string GetFileExtensionFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            var path = url.Split('#')[0].Split('?')[0];
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var dot = name.LastIndexOf('.');
            return dot >= 0 ? name.Substring(dot + 1) : "";
        }
    }

    public static class URLUtil
    {
        public static bool IsValidUrl(string url) => Uri.TryCreate(url, UriKind.Absolute, out _);
        public static bool IsNetworkUrl(string url) => url != null && (url.StartsWith("http://") || url.StartsWith("https://"));
        /// <summary>
        /// This stub ignores contentDisposition and mimeType and returns only the last segment of
        /// the URL path. Android reads the Content-Disposition header and can add an extension from
        /// the MIME type.
        /// </summary>
        public static string GuessFileName(string url, string contentDisposition, string mimeType) => System.IO.Path.GetFileName(new Uri(url).AbsolutePath);
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object
    {
        public SslError(string url) { Url = url; }
        public string Url { get; }
        public int PrimaryError => 3;
    }
}

namespace Android.OS
{
    public class Message : Java.Lang.Object
    {
        public Java.Lang.Object Obj { get; set; }
        public int What { get; set; }
        /// <summary>
        /// Nothing is delivered in this stub. On Android, SendToTarget passes the message to its
        /// handler.
        /// </summary>
        public void SendToTarget() { }
    }
}
