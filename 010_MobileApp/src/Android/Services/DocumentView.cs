/*
 * Opens a file from the device's public Downloads folder by building a file URI and sending a view
 * intent typed as PDF, so whichever installed app handles PDFs shows it. If no app can take the
 * intent, a toast asks the user to install a PDF viewer.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using Java.IO;
using System;
using MobileApp.Shared.PlatformSpecific.Interfaces;
using Android.Support.V4.App;
using Android.Content.PM;

namespace MobileApp.Android.Services
{
    public class DocumentView : IDocumentView
    {
        void IDocumentView.DocumentView(string file, string title)
        {
            // Every "Download/" is removed because the path is rebuilt under the Downloads
            // directory below, so "Download/report.pdf" becomes ".../Download/report.pdf" rather
            // than doubling the folder.
            file = file.Replace("Download/", "");
            var uri = global::Android.Net.Uri.FromFile(new Java.IO.File(global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads).Path + Java.IO.File.Separator + file));
            Intent intent = new Intent(Intent.ActionView);
            // NewTask is required because the activity is started from the application context,
            // not from an activity.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.MultipleTask | ActivityFlags.ClearTop);
            intent.SetDataAndType(uri, "application/pdf");
            try
            {
                global::Android.App.Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                Toast.MakeText(global::Android.App.Application.Context, "Try installing a PDF viewer application", ToastLength.Long).Show();
            }
        }
    }
}
