/*
 * Queues file downloads through the system DownloadManager into the public Downloads folder and
 * reports completion through OnFileDownloaded. The static Context must be set before any method is
 * called, since permission checks, the download service and receiver registration all go through
 * it. The first DownloadFile call registers one DownloadBroadcastReceiver, whose event is
 * forwarded as a DownloadEventArgs carrying the stored relative path. The finalizer unregisters
 * that receiver.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using MobileApp.Shared.PlatformSpecific.Interfaces;
using System;
using System.IO;
using System.Net;
using Android;
using Android.Support.V4.App;
using Android.Content.PM;

namespace MobileApp.Android.Services
{
    public class FileDownloader : IFileDownloader
    {
        /// <summary>
        /// Static, so it is shared by every FileDownloader instance.
        /// </summary>
        public static ContextWrapper Context;
        private DownloadBroadcastReceiver broadcastReceiver = new DownloadBroadcastReceiver();
        private bool receiverRegistered;
        /// <summary>
        /// Overwritten on each DownloadFile call, so a completion event always reports the most
        /// recently requested file.
        /// </summary>
        string filePath;
        public event EventHandler<DownloadEventArgs> OnFileDownloaded;


        public bool HasWriteExternalStoragePermission()
        {
            // From API 33 on, the check is done against ReadMediaImages instead of
            // WriteExternalStorage.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                return Context.CheckSelfPermission(Manifest.Permission.ReadMediaImages) == Permission.Granted;
            }
            else
            {
                return Context.CheckSelfPermission(Manifest.Permission.WriteExternalStorage) == Permission.Granted;
            }
        }

        public void RequestWriteExternalStoragePermission()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                // The permission result comes back to the activity with request code 99.
                ActivityCompat.RequestPermissions(Context as Activity, new String[] { Manifest.Permission.ReadMediaImages }, 99);
            }
            else
            {
                ActivityCompat.RequestPermissions(Context as Activity, new String[] { Manifest.Permission.WriteExternalStorage }, 99);
            }
        }

        public void DownloadFile(string url, string folder, string filename, string apiToken = null)
        {
            DownloadManager.Request r = new DownloadManager.Request(global::Android.Net.Uri.Parse(url));
            r.AddRequestHeader("Authorization", "bearer " + apiToken);
            r.SetDestinationInExternalPublicDir(global::Android.OS.Environment.DirectoryDownloads, filename);
            string folderRoutePath = global::Android.OS.Environment.DirectoryDownloads;
            // Since DirectoryDownloads is "Download", a filename "a.pdf" gives the relative path
            // "Download/a.pdf", the prefix DocumentView strips.
            filePath = Path.Combine(folderRoutePath, filename);
            r.SetVisibleInDownloadsUi(true);
            r.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
            r.AllowScanningByMediaScanner();
            DownloadManager dm = (DownloadManager)Context.GetSystemService(global::Android.Content.Context.DownloadService);
            dm.Enqueue(r);
            // The handler is added and the receiver registered only on the first call.
            if (!receiverRegistered)
            {
                broadcastReceiver.DownloadComplete += BroadcastReceiver_DownloadComplete;
                // The filter matches every download-complete broadcast, not only downloads queued
                // here.
                Context.RegisterReceiver(broadcastReceiver, new IntentFilter(DownloadManager.ActionDownloadComplete));
                receiverRegistered = true;
            }

        }

        private void BroadcastReceiver_DownloadComplete(object sender, global::Android.Net.Uri e)
        {
            // The URI from the broadcast is not used; the stored path is sent instead.
            OnFileDownloaded(sender, new DownloadEventArgs(true, filePath, true));
        }
        ~FileDownloader()
        {
            if (receiverRegistered)
                Context.UnregisterReceiver(broadcastReceiver);
        }
    }
}
