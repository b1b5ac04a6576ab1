/*
 * Shows the PDF at the element's Uri by downloading it, saving it to app storage and opening it in
 * the pdf.js viewer bundled in the app assets. OnElementChanged builds a WebView with a progress
 * bar over it once, then fetches the file with HttpClient for each new element. The nested Client
 * hides the progress bar when a page finishes loading and cancels loads that hit SSL errors. A
 * non-OK response, or an exception while downloading or saving, shows the InvalidInternalLink
 * toast instead.
 */
using System;
using System.Net.Http;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using MobileApp.Ui.Controls;
using Xamarin.Forms.Platform.Android;
using System.IO;
using MobileApp.Resources;

namespace MobileApp.Droid.Control
{
    public class PDFWebViewRenderer : ViewRenderer<PDFWebView, RelativeLayout>
    {
        WebView webView;
        Context context;

        public PDFWebViewRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        ProgressBar progressBar;

        private class Client : WebViewClient
        {
            /// <summary>
            /// Holds the owning renderer so page events can reach its progressBar.
            /// </summary>
            readonly PDFWebViewRenderer webHybrid;
            public Client(PDFWebViewRenderer webHybrid)
            {
                this.webHybrid = webHybrid;
            }

            public override void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                base.OnPageFinished(view, url);
                webHybrid.progressBar.Visibility = Android.Views.ViewStates.Gone;
            }

            public override void OnReceivedSslError(Android.Webkit.WebView view, Android.Webkit.SslErrorHandler handler, Android.Net.Http.SslError error)
            {
                // Cancelling the handler stops the load instead of continuing past the certificate
                // error.
                handler.Cancel();
            }
        }

        protected override async void OnElementChanged(ElementChangedEventArgs<PDFWebView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {

                // The WebView, layout and progress bar are built only for the first element; later
                // elements reuse them and only start a new download.
                if (webView == null)
                {
                    webView = new WebView(Context);
                    webView.Settings.AllowUniversalAccessFromFileURLs = false;
                    // The viewer page is loaded from a file URL and reads the PDF from another
                    // file URL, which needs file access from file URLs; universal access from file
                    // URLs stays off.
                    webView.Settings.AllowFileAccessFromFileURLs = true;
                    webView.Settings.SetPluginState(WebSettings.PluginState.On);
                    webView.Settings.JavaScriptEnabled = true;
                    webView.Settings.DomStorageEnabled = true;

                    // MixedContentMode is available from API 21, hence the version check;
                    // NeverAllow blocks HTTP resources on HTTPS pages.
                    if ((int)Build.VERSION.SdkInt >= 21)
                    {
                        webView.Settings.MixedContentMode = MixedContentHandling.NeverAllow;
                    }
                    WebChromeClient client = new CustomWebChromeClient();

                    webView.SetWebChromeClient(client);
                    webView.SetWebViewClient(new Client(this));
                    RelativeLayout layout = new RelativeLayout(Context);

                    // The progress bar spans the width at 100 pixels tall, and it is added after
                    // the WebView so the RelativeLayout draws it on top, at the top edge.
                    RelativeLayout.LayoutParams progressBarParams = new RelativeLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, 100);
                    RelativeLayout.LayoutParams webViewParams = new RelativeLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
                    progressBar = new ProgressBar(Context);

                    progressBar.Visibility = Android.Views.ViewStates.Visible;
                    layout.AddView(webView, webViewParams);
                    layout.AddView(progressBar, progressBarParams);
                    SetNativeControl(layout);
                }

                var uri = Element.Uri;
                using (var webClient = new HttpClient())
                {
                    // A download that takes longer than 20 seconds is cancelled and ends in the
                    // catch block below.
                    webClient.Timeout = TimeSpan.FromSeconds(20);

                    try
                    {
                        using (HttpResponseMessage httpResponse = await webClient.GetAsync(new Uri(uri)))
                        {
                            // The bar is hidden as soon as any response arrives, whatever its
                            // status code.
                            progressBar.Visibility = Android.Views.ViewStates.Gone;

                            if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                var pdfData = await httpResponse.Content.ReadAsByteArrayAsync();

                                // The folder is created on first use, and Directory.Exists skips
                                // creation after that.
                                var pdfFolderPath = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "DownloadedPdfFolder"));
                                if (!Directory.Exists(pdfFolderPath))
                                {
                                    Directory.CreateDirectory(pdfFolderPath);
                                }

                                // Every download is written to the same file.pdf, replacing the
                                // previous one.
                                var pdfFileName = "file.pdf";
                                var filePath = Path.Combine(pdfFolderPath, pdfFileName);
                                File.WriteAllBytes(filePath, pdfData);

                                if (webView != null)
                                {
                                    // The saved path becomes the viewer's file query parameter as
                                    // a file URL.
                                    webView.LoadUrl(string.Format("file:///android_asset/pdfjs/web/viewer.html?file={0}", "file://" + filePath));
                                }
                            }
                            else
                            {
                                var message = GlobalResources.InvalidInternalLink;
                                Toast.MakeText(context, message, ToastLength.Short).Show();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Timeouts, network failures, a malformed or null Uri and file write
                        // errors all end here, with the same toast as a non-OK status.
                        var message = GlobalResources.InvalidInternalLink;
                        Toast.MakeText(context, message, ToastLength.Short).Show();

                    }
                }
            }
        }
    }
}
