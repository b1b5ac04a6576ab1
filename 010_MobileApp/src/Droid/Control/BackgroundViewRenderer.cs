/*
 * Renders a BackgroundVideo element on Android as a WebView that fills a RelativeLayout and plays
 * the element's Source through an HTML5 video tag. The native view and its page are built once,
 * the first time an element is attached. Later element changes reuse the existing WebView and keep
 * the page that was first loaded.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using FFImageLoading.Cache;
using FFImageLoading.Transformations;
using MobileApp.Common.ApiContainer;
using MobileApp.Droid.Helpers;
using MobileApp.Logic;
using MobileApp.Ui.Controls;
using Xamarin.Forms.Platform.Android;
using Path = System.IO.Path;

namespace MobileApp.Droid.Control
{
    /// <summary>
    /// Background view renderer.
    /// </summary>
    public class BackgroundViewRenderer : ViewRenderer<BackgroundVideo, RelativeLayout>
    {
        private Context context;
        private WebView webView;

        public BackgroundViewRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<BackgroundVideo> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // The null check makes setup run once per renderer, so the HTML below reads
                // Element.Source and Element.AutoLoop only at this moment.
                if (this.webView == null)
                {
                    // Create the new Web view.
                    this.webView = new WebView(this.Context);

                    // Assign custom web chrome client.
                    CustomWebChromeClient webChromeClient = new CustomWebChromeClient();
                    this.webView.SetWebChromeClient(webChromeClient);

                    // Allow loading JavaScript.
                    this.webView.Settings.JavaScriptEnabled = true;

                    // Start automatic video loading.
                    this.webView.Settings.MediaPlaybackRequiresUserGesture = false;

                    // Prepare Relative Layout to host Web View.
                    RelativeLayout relativeLayout = new RelativeLayout(this.Context);
                    // MatchParent on both axes makes the WebView fill the layout, and that layout
                    // then becomes the renderer's native control.
                    relativeLayout.AddView(this.webView, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

                    this.SetNativeControl(relativeLayout);

                    // Load video in the Web view.
                    System.Text.StringBuilder htmlBuilder = new System.Text.StringBuilder();

                    htmlBuilder.Append("<html><head>");
                    htmlBuilder.Append("<meta name=\"viewport\" content=\"width=device-width, initial-scale=1\">");
                    // Fixed position, 100% size and object-fit cover make the video fill the
                    // viewport and crop it rather than leave bars.
                    htmlBuilder.Append("<style>*{box-sizing: border-box;} body{margin: 0; background-color: #FF000000} #videoId {position:fixed;right:0;bottom:0;min-width:100%;min-height:100%;width:100%;height:100%;object-fit:cover;}</style>");
                    htmlBuilder.Append("</head><body>");
                    // Muted autoplay, together with MediaPlaybackRequiresUserGesture set to false,
                    // starts playback without a tap. Playsinline keeps the video inside the page.
                    // Loop is added only when AutoLoop is true.
                    htmlBuilder.Append("<video id=\"videoId\" " + (Element.AutoLoop ? "loop" : string.Empty) + " autoplay muted playsinline webkit-playsinline src=\"" + Element.Source + "\" type=\"video/mp4\"></video>");
                    htmlBuilder.Append("</body></html>");

                    // With the android_asset base URL, a relative Source such as clip.mp4 resolves
                    // against the app's assets folder.
                    webView.LoadDataWithBaseURL("file:///android_asset/", htmlBuilder.ToString(), "text/html", "UTF-8", null);
                }
            }
        }
    }
}
