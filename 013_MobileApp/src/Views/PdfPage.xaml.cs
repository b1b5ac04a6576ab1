/*
 * Shows a PDF from an absolute .pdf URL: iOS loads the URL into a HybridWebView, while Android
 * caches the file in a PDF folder under the documents directory and shows it in a PdfView. On
 * Android a background task reuses the cached file or gets it through DownloadFileAsync and
 * CopyStream, then posts the Content change or an error alert to the main thread.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApp.Helpers;
using MobileApp.ViewModels;
using NV.Xamarin.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public partial class PdfPage : ContentPage
    {
        public PdfPage(Uri pdfUrl)
        {
            InitializeComponent();
            this.BindViewModel<PdfViewModel>();
            // IsAbsoluteUri is tested first because AbsolutePath throws on a relative Uri; if any
            // test fails, Content stays as the XAML set it.
            if (pdfUrl.IsAbsoluteUri && System.IO.Path.HasExtension(pdfUrl.AbsolutePath) && System.IO.Path.GetExtension(pdfUrl.AbsolutePath).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                if (Device.RuntimePlatform == Device.iOS) {
                    Content = new HybridWebView
                    {
                        Source = pdfUrl,
                    };
                }
                else if (Device.RuntimePlatform == Device.Android) {
                    var externalStoragePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    var baseFolder = System.IO.Path.Combine(externalStoragePath, "PDF");
                    if (!System.IO.Directory.Exists(baseFolder)) {
                        System.IO.Directory.CreateDirectory(baseFolder);
                    }
                    // Running off the UI thread lets the constructor return before the file is
                    // read or downloaded.
                    Task.Run(async () =>
                    {
                        try
                        {
                        // The cache key is the host and the whole path, escaped into one file name. For
                        // example, ".../a/report.pdf" and ".../b/report.pdf" map to two local files.
                        var localFile = Uri.EscapeDataString(pdfUrl.Authority + pdfUrl.AbsolutePath);
                        var localPath = System.IO.Path.Combine(baseFolder, localFile);
                        string path = "";
                        // Only a finished download ever reaches localPath, so an existing file
                        // counts as a full cache hit.
                        if(System.IO.File.Exists(localPath))
                            path = localPath;
                        else
                            path = await DownloadFileAsync(pdfUrl.AbsoluteUri, localPath);
                        Device.BeginInvokeOnMainThread(() => {
                            Content = new PdfView
                            {
                                FilePath = path
                            };                            
                        });
                        }
                        catch (Exception ex)
                        {
                            // Any lookup or download failure shows the exception message, and
                            // Content keeps its current value.
                            Device.BeginInvokeOnMainThread(async () => {
                                await DisplayAlert("Error", ex.Message, "OK");
                            });
                        }
                    }); 

                }
            }
        }

        public async Task<string> DownloadFileAsync(string url, string localPath)
        {
       
            // Data goes to a ".part" file first, so an interrupted download never leaves a
            // truncated file at localPath.
            var tempPath = localPath + ".part";
            using (var stream = await new HttpClient().GetStreamAsync(url))
            {
                using (var fileStream = System.IO.File.Create(tempPath))
                {
                    await CopyStream(stream, fileStream);
                }

            }
            // File.Move throws when the target exists, so any file already at localPath is removed
            // first.
            if (System.IO.File.Exists(localPath))
                System.IO.File.Delete(localPath);
            System.IO.File.Move(tempPath, localPath);
            return localPath;

        }




        public static async Task CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            var buffer = new byte[8192];

            int bytesRead;
            // ReadAsync returns 0 only at end of stream, and each pass writes just bytesRead, so a
            // 20000-byte stream is copied as 8192, 8192 and 3616 bytes.
            while ((bytesRead = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                await output.WriteAsync(buffer, 0, bytesRead);
            }
        }
    }
}
