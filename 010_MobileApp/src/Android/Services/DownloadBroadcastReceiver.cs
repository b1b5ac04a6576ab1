/*
 * Listens for the system download-complete broadcast, asks DownloadManager for the URI of the
 * finished download and raises DownloadComplete with it, then shows a short toast.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using System;

namespace MobileApp.Android.Services
{
    public class DownloadBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;

            if (DownloadManager.ActionDownloadComplete.Equals(action))
            {
                // A missing id extra reads as 0.
                long downloadId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, 0);
                DownloadManager downloadManager = (DownloadManager)context.GetSystemService(Context.DownloadService);
                global::Android.Net.Uri uri = downloadManager.GetUriForDownloadedFile(downloadId);

                DownloadComplete(context, uri);
                Toast.MakeText(context, "Download completed", ToastLength.Short).Show();

            }
        }

        /// <summary>
        /// Raised with the receiving context as sender and the downloaded file's URI.
        /// </summary>
        public event EventHandler<global::Android.Net.Uri> DownloadComplete;

    }
}
