/*
 * Downloads a file into a folder under the app data directory and reports the result through
 * OnFileDownloaded on the UI thread. DownloadFile returns at once, and the download runs on a
 * thread-pool task. That task sends a GET, with a bearer header when a token is given, and writes
 * the body to disk. Any failure is logged and reported as a null path with success false.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Helpers;
using MobileApp.Shared;
using MobileApp.Shared.PlatformSpecific.Interfaces;
using Xamarin.Essentials;

namespace Cyveto
{
    /// <summary>
    /// The platform's file downloader (the bill PDFs of MyBills): downloads into a folder under the app's data
    /// directory with the bearer token, off the UI thread, and raises OnFileDownloaded back on the UI thread.
    /// A relative URL is taken from the API's base address.
    /// </summary>
    public class FileDownloader : IFileDownloader
    {
        /// <summary>
        /// One static client is shared by every instance and call.
        /// </summary>
        static readonly HttpClient httpClient = new HttpClient();

        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public void DownloadFile(string url, string folder, string fileName, string accessToken)
        {
            Task.Run(async () =>
            {
                string path = null;
                try
                {
                    var directory = Path.Combine(FileSystem.AppDataDirectory, folder);
                    Directory.CreateDirectory(directory);
                    path = Path.Combine(directory, fileName);

                    // A relative url such as "bills/1.pdf" is joined to the base address, while an
                    // absolute URL replaces the base.
                    using (var request = new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(Settings.Api.UriBase), url)))
                    {
                        if (accessToken != null)
                            request.Headers.Authorization = new AuthenticationHeaderValue("bearer", accessToken);

                        using (var response = await httpClient.SendAsync(request))
                        {
                            // A non-success status throws into the catch, so no error body is
                            // written to disk.
                            response.EnsureSuccessStatusCode();
                            File.WriteAllBytes(path, await response.Content.ReadAsByteArrayAsync());
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Logger?.Error(ex, "DownloadFile");
                    // Reset so the event reports null even if the failure came after the path was
                    // built.
                    path = null;
                }

                // This sits outside the try, so subscribers hear back after both success and
                // failure.
                AsyncHelper.RunAtUI(() => OnFileDownloaded?.Invoke(this, new DownloadEventArgs(path, path != null)));
            });
        }

        public bool HasWriteExternalStoragePermission()
        {
            // This blocks the caller until the permission check completes.
            return PermissionsHelper.HasWriteExternalStoragePermission().GetAwaiter().GetResult();
        }

        public void RequestWriteExternalStoragePermission()
        {
            _ = PermissionsHelper.RequestWriteExternalStoragePermission();
        }
    }
}
