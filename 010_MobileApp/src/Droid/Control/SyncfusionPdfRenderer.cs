using System;
using System.IO;
using Android.Content;
using Android.Widget;
using MobileApp.Helpers;
using MobileApp.Resources;
using MobileApp.Ui.Controls;
using Syncfusion.SfPdfViewer.Android;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Control
{
    public class SyncfusionPdfRenderer : ViewRenderer<PDFWebView, RelativeLayout>
    {
        Android.Widget.ProgressBar progressBar;
        private Context context;

        private SfPdfViewer pdfViewer;

        public SyncfusionPdfRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        /// <summary>
        /// async void: the download and load finish after OnElementChanged has returned, and the
        /// catch below keeps their errors from escaping.
        /// </summary>
        protected async override void OnElementChanged(ElementChangedEventArgs<PDFWebView> e)
        {
            base.OnElementChanged(e);           

            if (e.NewElement != null)
            {
                // The viewer and layout are built once per renderer; a later element reuses them
                // and only loads its own document.
                if (pdfViewer == null)
                {
                    pdfViewer = new SfPdfViewer(this.context);
                    pdfViewer.Toolbar.Enabled = false;

                    pdfViewer.PageViewMode = PageViewMode.Continuous;

                    var relativeLayout = new RelativeLayout(Context);

                    // The progress bar spans the full width and is 100 pixels tall; both views sit
                    // at the layout's top-left, so the bar overlays the top of the viewer.
                    var layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, 100);

                    var layoutParams2 = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);

                    progressBar = new ProgressBar(Context);
                    progressBar.Visibility = Android.Views.ViewStates.Visible;

                    relativeLayout.AddView(pdfViewer, layoutParams2);
                    relativeLayout.AddView(progressBar, layoutParams);

                    SetNativeControl(relativeLayout);
                }
            }
            else
            {
                // A detached renderer only unloads its viewer; there is no document to load.
                pdfViewer?.Unload();
                return;
            }

            // Any exception ends in the toast below.
            var url = Element;

            try
            {
                var pdfName = string.Empty;
                if (url.Uri.StartsWith("http"))
                {
                    using (var client = new System.Net.Http.HttpClient())
                    {
                        // A request that takes more than 20 seconds is cancelled, which throws and
                        // ends in the toast.
                        client.Timeout = TimeSpan.FromSeconds(20.0);

                        using (var response = await client.GetAsync(new Uri(url.Uri)))
                        {
                            // Hidden as soon as a response arrives, whether or not it succeeded.
                            progressBar.Visibility = Android.Views.ViewStates.Gone;

                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                var responseValue = await response.Content.ReadAsByteArrayAsync();


                                string documentsPath = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "DownloadedPdfFolder"));

                                if (!Directory.Exists(documentsPath))
                                {
                                    Directory.CreateDirectory(documentsPath);
                                }

                                // The fixed name means each download overwrites the previous one
                                // in DownloadedPdfFolder under the app's personal folder.
                                string filename = "file.pdf";
                                pdfName = Path.Combine(documentsPath, filename);
                                File.WriteAllBytes(pdfName, responseValue);
                            }
                            else
                            {
                                var message = GlobalResources.InvalidInternalLink;
                                Android.Widget.Toast.MakeText(context, message, ToastLength.Short).Show();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    progressBar.Visibility = Android.Views.ViewStates.Gone;
                    pdfName = url.Uri;
                }

                if (pdfViewer != null)
                {
                    if (pdfName.StartsWith("file://"))
                    {
                        pdfName = pdfName.Substring(7);
                    }

                    // The stream is disposed as soon as LoadDocument returns.
                    using (var fileStream = new FileStream(pdfName, FileMode.Open, FileAccess.Read))
                    {
                        pdfViewer.LoadDocument(fileStream);
                    }
                }
            }
            catch (Exception ex)
            {
                var message = GlobalResources.InvalidInternalLink;
                Android.Widget.Toast.MakeText(context, message, ToastLength.Short).Show();
            }
        }
    }
}
