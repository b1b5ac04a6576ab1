/*
 * Renders the cross-platform WebViewExtended element on Android as a RelativeLayout that holds a
 * native WebView with a progress bar laid over it. OnElementChanged builds and configures the
 * WebView once. It then calls Unbind to detach the old element's handlers and Bind to subscribe to
 * the new element's property changes and load or refresh requests, loading its Uri or Source right
 * away. The nested Client reports finished pages and navigation decisions back to the element and
 * hides the progress bar. FullScreenEnableWebChromClient moves full-screen video views onto the
 * activity's decor view. Screen orientation is shared with MainActivity.Instance: pages that
 * support landscape unlock it, and detaching can force portrait again.
 */
using Xamarin.Essentials;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;
using Android.Webkit;
using Android.Widget;

using MobileApp.Droid.Control;
using MobileApp.Ui.Extension;

using Xamarin.Forms.Platform.Android;

using Uri = System.Uri;
using AWebView = Android.Webkit.WebView;
using ContentPage = Xamarin.Forms.ContentPage;
using View = Android.Views.View;
using Application = Android.App.Application;
using ConWebViewSource = Xamarin.Forms.WebViewSource;
using ConHtmlWebViewSource = Xamarin.Forms.HtmlWebViewSource;
using ConUrlWebViewSource = Xamarin.Forms.UrlWebViewSource;
using Android.OS;
using Android.Views;
using Android.App;
using Android.Views.Animations;

[assembly: Xamarin.Forms.ExportRenderer (typeof (WebViewExtended), typeof (WebViewExtendedRenderer))]
namespace MobileApp.Droid.Control
{
    /// <summary>
    /// The assembly attribute registers this renderer for WebViewExtended, and its native control
    /// is the RelativeLayout built in OnElementChanged, not the WebView itself.
    /// </summary>
    public class WebViewExtendedRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<WebViewExtended, Android.Widget.RelativeLayout>
    {
        /// <summary>
        /// Stays null until the first OnElementChanged, then is reused for every later element.
        /// </summary>
        private AWebView webView;
        /// <summary>
        /// Visible from creation until a page finishes loading or an HTML source is loaded.
        /// </summary>
        private ProgressBar progressBar;
        private Context context;
        /// <summary>
        /// Taken from the newest element and read again in OnDetachedFromWindow to decide whether
        /// portrait is restored.
        /// </summary>
        private ContentPageExtended page;

        public int ContentHeight { get; set; }

        /// <summary>
        /// Starts true and is cleared if the display is already rotated when an element arrives, so
        /// detaching then leaves the orientation alone.
        /// </summary>
        private bool needPortraitOrientationReset = true;

        public WebViewExtendedRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        /// <summary>
        /// The layout, WebView and progress bar created here are handed to the view hierarchy
        /// through AddView and SetNativeControl, so they are not disposed in this method.
        /// </summary>
        [SuppressMessage ("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Attached to webview.")]
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Ui.Extension.WebViewExtended> e)
        {
            base.OnElementChanged (e);

            // The base call runs before this check, so a null argument fails only after the base
            // renderer has seen it.
            if (e == null) {
                throw new ArgumentNullException (nameof (e));
            }

            if (e.NewElement != null) {
                WebViewExtended webViewExtended = e.NewElement;
                page = webViewExtended.Page;

                // Unspecified lets the activity follow the device, undoing any fixed portrait lock
                // while this page is shown.
                if (e.NewElement != null && page != null && page.SupportLandscape) {
                    MainActivity.Instance.RequestedOrientation = ScreenOrientation.Unspecified;
                }

                // For example, a device held sideways reports Rotation90, so the flag becomes
                // false and no portrait reset happens on detach.
                if (Application.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>().DefaultDisplay.Rotation != SurfaceOrientation.Rotation0) {
                    needPortraitOrientationReset = false;
                }
            }

            // The native views are built only once, and later element changes just rebind events
            // and reload content.
            if (webView == null) {
                webView = new AWebView(Context);
                if (e.NewElement != null)
                    webView.SetBackgroundColor(e.NewElement.BackgroundColor.ToAndroid());
                
                // Overview mode with a wide viewport makes external pages scale to fit the screen
                // width.
                if (Element.ExternalSite) {
                    webView.Settings.LoadWithOverviewMode = true;
                    webView.Settings.UseWideViewPort = true;
                }
                // PreDraw fires before every draw, which lets PreDrawFeedback notice changes in
                // content height without polling.
                webView.ViewTreeObserver.PreDraw += PreDrawFeedback;
                webView.Settings.SetPluginState (WebSettings.PluginState.On);
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                webView.Settings.DomStorageEnabled = true;

                // MixedContentMode exists only from API 21 (Lollipop), so older devices skip it.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    webView.Settings.MixedContentMode = MixedContentHandling.CompatibilityMode;
                }

                // Zoom controls are enabled only for sites that are both active and external.
                if (Element.Active && Element.ExternalSite)
                {
                    webView.Settings.BuiltInZoomControls = true; 
                }

                // This chrome client handles full-screen video and new-window requests.
                FullScreenEnableWebChromClient client = new FullScreenEnableWebChromClient();
                webView.SetWebChromeClient (client);

                // The client gets the renderer so it can reach the progress bar and the current
                // Element.
                webView.SetWebViewClient (new Client (this, Element));
                RelativeLayout relativeLayoutView = new RelativeLayout (Context);

                // The bar spans the full width and is 100 pixels tall. It is added after the
                // WebView, so it is drawn on top of the page's upper edge.
                RelativeLayout.LayoutParams progressBarParams = new RelativeLayout.LayoutParams (RelativeLayout.LayoutParams.MatchParent, 100);
                RelativeLayout.LayoutParams webViewParams = new RelativeLayout.LayoutParams (RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);

                progressBar = new ProgressBar(Context);
                progressBar.Visibility = ViewStates.Visible;
                relativeLayoutView.AddView(webView, webViewParams);
                relativeLayoutView.AddView(progressBar, progressBarParams);

                SetNativeControl (relativeLayoutView);
            }

            // Handlers are removed from the old element before the new one is bound, so events
            // from a replaced element no longer reach this renderer.
            Unbind (e.OldElement);
            if (e.NewElement != null) {
                Bind ();
            }
        }

        /// <summary>
        /// Raises OnLoadFinished only when the height changes. For example, growth from 0 to 850
        /// copies 850 to the element and notifies it once, while later draws at 850 do nothing.
        /// </summary>
        private void PreDrawFeedback(object sender, ViewTreeObserver.PreDrawEventArgs args)
        {
            if (Element != null && webView != null)
            {
                if (Element.ContentHeight != webView.ContentHeight)
                {
                    Element.ContentHeight = webView.ContentHeight;
                    Element.OnLoadFinished(Element, null);
                }
            }
        }

        /// <summary>
        /// Ignores both arguments and just invalidates the RelativeLayout so it redraws.
        /// </summary>
        private void Refresh(object sender, bool force)
        {
            Control.Invalidate();
        }

        /// <summary>
        /// An HTML source takes precedence over a URL source. A URL source loads only when its Url
        /// is non-empty, and any other source, including null, loads nothing.
        /// </summary>
        private void LoadSource()
        {
            if (Element == null)
            {
                return;
            }

            ConHtmlWebViewSource htmlWebViewSource = Element.Source as ConHtmlWebViewSource;
            if (htmlWebViewSource != null)
            {
                progressBar.Visibility = ViewStates.Gone;

                LoadFromString(htmlWebViewSource.Html);
            }
            else
            {
                var urlWebViewSource = Element.Source as ConUrlWebViewSource;
                if (!string.IsNullOrEmpty(urlWebViewSource?.Url))
                {
                    Load(new Uri(urlWebViewSource.Url));
                }
            }
        }

        /// <summary>
        /// OriginalString passes the URL text exactly as it was given, and a null Uri is ignored.
        /// </summary>
        private void Load(Uri uri)
        {
            if (uri != null)
            {
                webView.LoadUrl (uri.OriginalString);
            }
        }

        /// <summary>
        /// Simply forwards to LoadFromContent, so both request events behave the same.
        /// </summary>
        private void LoadContent(object sender, string contentFullName)
        {
            LoadFromContent (sender, contentFullName);
        }

        /// <summary>
        /// Nothing is loaded here directly: the name becomes a relative Uri on the element, which
        /// Model_PropertyChanged loads when the Uri change is reported.
        /// </summary>
        private void LoadFromContent(object sender, string contentFullName)
        {
            this.Element.Uri =  new System.Uri (contentFullName, UriKind.Relative);
        }

        /// <summary>
        /// The fixed base URL is the address that relative links and resources in the HTML resolve
        /// against, and the history URL is left null.
        /// </summary>
        private void LoadFromString(string html)
        {
            webView.LoadDataWithBaseURL("http://www.appcontent.example/", html, "text/html", "UTF-8", null);
        }

        /// <summary>
        /// Only Uri and Source changes trigger a reload, and all other property changes are
        /// ignored.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(WebViewExtended.Uri))
            {
                Load (Element.Uri);
            }
            else if (e.PropertyName == nameof(WebViewExtended.Source))
            {
                LoadSource();
            }
        }

        /// <summary>
        /// During the initial load a non-null Uri wins over Source, matching the precedence
        /// Model_PropertyChanged applies later.
        /// </summary>
        private void Bind()
        {
            Element.PropertyChanged += Model_PropertyChanged;
            if (Element.Uri != null)
            {
                Load(Element.Uri);
            }
            else
            {
                LoadSource();
            }

            Element.LoadFromContentRequested += LoadFromContent;
            Element.LoadContentRequested += LoadContent;
            Element.RefreshRequested += Refresh;
        }

        /// <summary>
        /// Mirrors Bind exactly. On the first attachment oldElement is null and nothing is removed.
        /// </summary>
        private void Unbind(WebViewExtended oldElement)
        {
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= Model_PropertyChanged;
                oldElement.LoadFromContentRequested -= LoadFromContent;
                oldElement.LoadContentRequested -= LoadContent;
                oldElement.RefreshRequested -= Refresh;
            }
        }

        /// <summary>
        /// Portrait is forced only for pages that allowed landscape and only if the display was at
        /// Rotation0 when the element arrived.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            if (page != null && page.SupportLandscape && needPortraitOrientationReset)
            {
                MainActivity.Instance.RequestedOrientation = ScreenOrientation.Portrait;
            }
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Routes page events from the WebView back to the renderer and its element.
        /// </summary>
        private class Client : WebViewClient
        {
            readonly WebViewExtendedRenderer webHybrid;
            private WebViewExtended controlIntern;

            public Client(WebViewExtendedRenderer webHybrid, WebViewExtended control) 
            {
                this.webHybrid = webHybrid;
                this.controlIntern = control;
            }

            /// <summary>
            /// Runs for every finished page, so the element is notified each time and the progress
            /// bar stays hidden after the first load.
            /// </summary>
            public override void OnPageFinished(AWebView view, string url)
            {
                base.OnPageFinished (view, url);
                if (controlIntern != null)
                {
                controlIntern.OnLoadFinished(controlIntern, null);
                }

                webHybrid.progressBar.Visibility = ViewStates.Gone;
            }

            /// <summary>
            /// Returning true stops the WebView from loading the URL. Without a
            /// CheckRequestFeedback delegate, Android's default handling decides.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(AWebView view, string url)
            {
                if (webHybrid == null || webHybrid.Element.CheckRequestFeedback == null)
                {
                    return base.ShouldOverrideUrlLoading(view, url);
                }

                // A false result means the element did not handle the URL, so it is told about the
                // navigation and the WebView loads it normally. A true result means the element
                // took over.
                if (!webHybrid.Element.CheckRequestFeedback(url))
                {
                    // Only set the source if it wasn't reacted on, to prevent potential loops if the url changes.
                    webHybrid.Element.OnNavigating(new Uri(url));
                    return base.ShouldOverrideUrlLoading(view, url);
                }

                return true;
            }

            /// <summary>
            /// Every certificate error cancels the request, so such pages stop loading instead of
            /// being shown.
            /// </summary>
            public override void OnReceivedSslError(AWebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
            {
               handler.Cancel();
            }
        }

        /// <summary>
        /// Allows the video player inside the webview page to go full screen 
        /// </summary> 
        public class FullScreenEnableWebChromClient : WebChromeClient
        {
            /// <summary>
            /// Non-null only while a full-screen view is attached to the decor view.
            /// </summary>
            private View customView;
            private ICustomViewCallback customViewCallback;
            /// <summary>
            /// Saved when full screen starts and reapplied when it ends.
            /// </summary>
            private ScreenOrientation originalOrientation;

            /// <summary>
            /// Gets the default video poster. 
            /// </summary>
            /// <returns>The default video poster.</returns> 
            public override Android.Graphics.Bitmap DefaultVideoPoster => Android.Graphics.Bitmap.CreateBitmap(10, 10, Android.Graphics.Bitmap.Config.Argb8888);

            /// <summary>
            /// Hide the custom view.
            /// </summary> 
            public override void OnHideCustomView()
            {
                // When no activity window is available the call does nothing, and the view and
                // callback are kept.
                View decorView = ((Activity)MainActivity.Instance)?.Window?.DecorView;

                if (decorView != null)
                {
                    ((FrameLayout)decorView).RemoveView(customView);
                    customView = null;
                    MainActivity.Instance.RequestedOrientation = originalOrientation;
                    customViewCallback.OnCustomViewHidden();
                    customViewCallback = null;
                    MainActivity.Instance.RequestedOrientation = originalOrientation;
                }
            }

            /// <summary> 
            /// Show the custom view. 
            /// </summary> 
            /// <param name="view">View.</param> 
            /// <param name="requestedOrientation">Requested orientation.</param> 
            /// <param name="callback">Callback.</param> 
            public override void OnShowCustomView(View view, [GeneratedEnum] ScreenOrientation requestedOrientation, ICustomViewCallback callback)
            {
                ShowCustomView(view, callback);
            }

            /// <summary>
            /// Show the custom view.
            /// </summary>
            /// <param name="view">View.</param>
            /// <param name="callback">Callback.</param>
            public override void OnShowCustomView(View view, ICustomViewCallback callback)
            {
                ShowCustomView(view, callback);
            }

            /// <summary>
            /// Shows the custom view.
            /// </summary>
            /// <param name="paramView">Parameter view.</param>
            /// <param name="paramCustomViewCallback">Parameter custom view callback.</param>
            private void ShowCustomView(View paramView, ICustomViewCallback paramCustomViewCallback)
            {
                // A show request that arrives while a view is already full screen closes that view
                // instead, and the new view is not added.
                if (customView != null)
                {
                    OnHideCustomView();
                    return;
                }

                View decorView = ((Activity)MainActivity.Instance)?.Window?.DecorView;

                if (decorView != null)
                {
                    customView = paramView;
                    // The current orientation is captured before switching to User, so hiding
                    // restores what the app had before.
                    originalOrientation = MainActivity.Instance.RequestedOrientation;
                    customViewCallback = paramCustomViewCallback;
                    ((FrameLayout)decorView).AddView(customView, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
                    // User orientation lets the full-screen video follow the device's rotation as
                    // the user allows.
                    MainActivity.Instance.RequestedOrientation = ScreenOrientation.User;
                }
            }

            /// <summary>
            /// New-window requests go to the same CustomWebChromeClient helper that
            /// GeoWebChromeClient uses.
            /// </summary>
            public override bool OnCreateWindow(AWebView view, bool isDialog, bool isUserGesture, Message resultMsg)
            {
                return CustomWebChromeClient.OnCreateWindowTargetSafe(view, isDialog, isUserGesture, resultMsg);
            }
        }

    }
}
