// Stand-in for MAUI's Android web view handler (Core's net10.0-android build): an Android web view with script and
// storage on, loading the source of the MAUI web view (an address or HTML with its base address), and its reload and
// back/forward commands. Compiled into the Android projects that set MauiAndroidHandlers, where it and its interface
// take the place of the served net10.0 ones (their platform view is an object there).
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

        public static void MapSource(IWebViewHandler handler, IWebView webView) => webView.Source?.Load(new WebViewDelegate(handler.PlatformView));

        sealed class WebViewDelegate : IWebViewDelegate
        {
            readonly AWebView webView;

            public WebViewDelegate(AWebView webView) { this.webView = webView; }

            public void LoadHtml(string html, string baseUrl) => webView.LoadDataWithBaseURL(baseUrl, html, "text/html", "UTF-8", null);

            public void LoadUrl(string url) => webView.LoadUrl(url);
        }
    }
}
