// Stand-in for MAUI's Android web view handler (Core's net10.0-android build): an Android web view with script and
// storage on and MAUI's client, loading the source of the MAUI web view (an address once Navigating lets it through,
// or HTML with its base address), and its reload and back/forward commands; the client raises Navigating for a page
// the handler did not ask for (a cancel stops it) and Navigated for each page finished. Compiled into the Android
// projects that set MauiAndroidHandlers, where it and its interface take the place of the served net10.0 ones (their
// platform view is an object there).
using AWebView = Android.Webkit.WebView;

namespace Microsoft.Maui.Handlers
{
    public partial interface IWebViewHandler : IViewHandler
    {
        new IWebView VirtualView { get; }

        new AWebView PlatformView { get; }
    }

    public partial class WebViewHandler : ViewHandler<IWebView, AWebView>, IWebViewHandler
    {
        public static IPropertyMapper<IWebView, IWebViewHandler> Mapper = new PropertyMapper<IWebView, IWebViewHandler>(ViewMapper)
        {
            ["WebViewClient"] = MapWebViewClient,
            [nameof(IWebView.Source)] = MapSource,
        };

        public static CommandMapper<IWebView, IWebViewHandler> CommandMapper = new(ViewCommandMapper)
        {
            [nameof(IWebView.GoBack)] = (handler, view, args) => handler.PlatformView.GoBack(),
            [nameof(IWebView.Reload)] = (handler, view, args) => handler.PlatformView.Reload(),
        };

        public WebViewHandler() : base(Mapper, CommandMapper)
        {
        }

        public WebViewHandler(IPropertyMapper mapper, CommandMapper commandMapper = null) : base(mapper ?? Mapper, commandMapper ?? CommandMapper)
        {
        }

        IWebView IWebViewHandler.VirtualView => VirtualView;

        AWebView IWebViewHandler.PlatformView => PlatformView;

        protected override AWebView CreatePlatformView()
        {
            var webView = new AWebView(this.Context);
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            return webView;
        }

        public static void MapSource(IWebViewHandler handler, IWebView webView) => webView.Source?.Load(new WebViewDelegate((WebViewHandler)handler));

        public static void MapWebViewClient(IWebViewHandler handler, IWebView webView) => handler.PlatformView.SetWebViewClient(new Platform.MauiWebViewClient((WebViewHandler)handler));

        // The address last let through Navigating, which the client does not ask again as its page starts.
        internal string UrlLetThrough { get; set; }

        internal bool NavigatingCanceled(string url)
        {
            var cancel = VirtualView.Navigating(WebNavigationEvent.NewPage, url);
            UrlLetThrough = cancel ? null : url;
            return cancel;
        }

        sealed class WebViewDelegate : IWebViewDelegate
        {
            readonly WebViewHandler handler;

            public WebViewDelegate(WebViewHandler handler) { this.handler = handler; }

            public void LoadHtml(string html, string baseUrl) => handler.PlatformView.LoadDataWithBaseURL(baseUrl, html, "text/html", "UTF-8", null);

            public void LoadUrl(string url)
            {
                if (!handler.NavigatingCanceled(url))
                    handler.PlatformView.LoadUrl(url);
            }
        }
    }
}

namespace Microsoft.Maui.Platform
{
    public class MauiWebViewClient : Android.Webkit.WebViewClient
    {
        readonly Handlers.WebViewHandler handler;
        WebNavigationResult navigationResult;

        public MauiWebViewClient(Handlers.WebViewHandler handler) { this.handler = handler; }

        public override void OnPageStarted(AWebView view, string url, Android.Graphics.Bitmap favicon)
        {
            var cancel = url != handler.UrlLetThrough && handler.NavigatingCanceled(url);
            handler.UrlLetThrough = null;
            navigationResult = cancel ? WebNavigationResult.Cancel : WebNavigationResult.Success;
            if (cancel)
                view.StopLoading();
        }

        public override void OnPageFinished(AWebView view, string url) => handler.VirtualView.Navigated(WebNavigationEvent.NewPage, url, navigationResult);
    }
}
