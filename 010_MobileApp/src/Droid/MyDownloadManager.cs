/*
 * Dependency service for saving files in the public Downloads area. GetDownloadManager hands a URL
 * to the system DownloadManager, whose completion broadcast is the action DownloadManagerReceiver
 * checks for. GetAbsolutePath returns the Downloads folder path. InsertIntoMediaStore copies an
 * existing file into the MediaStore Downloads collection. The three methods work independently and
 * share no state.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using MimeKit;
using System.IO;
using Xamarin.Forms;
using MobileApp.Droid;
using System;
using AndroidX.Core.Content;
using Plugin.CurrentActivity;

using Android.Content.Res;
using Android.Media;

[assembly: Dependency(typeof(MyDownloadManager))]
namespace MobileApp.Droid
{
    public class MyDownloadManager : IDownloadManager
    {
        public void GetDownloadManager(string filename, string newFileName, string downloadUrl)
        {
            // The MIME type comes from filename's extension, not from newFileName, which is the
            // name the file is saved under.
            string mimeType = MimeTypes.GetMimeType(filename);

            Android.Net.Uri uri = Android.Net.Uri.Parse(downloadUrl);
            Android.App.DownloadManager.Request request = new Android.App.DownloadManager.Request(uri);
            request.AllowScanningByMediaScanner();
            // Downloads are not allowed over roaming, and the system notification stays visible
            // while downloading and after completion.
            request.SetAllowedOverRoaming(false);
            request.SetNotificationVisibility(Android.App.DownloadVisibility.VisibleNotifyCompleted);
            request.SetMimeType(mimeType);
            request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, newFileName);

            Android.App.DownloadManager downloadManager = (Android.App.DownloadManager)Android.App.Application.Context.ApplicationContext.GetSystemService(Context.DownloadService);
            downloadManager.Enqueue(request);
        }

        public string GetAbsolutePath()
        {
            return Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
        }

        public void InsertIntoMediaStore(string filePath, string fileName)
        {
            // Title and display name both drop the extension: for "report.pdf" both become
            // "report", while the MIME type still comes from the full name.
            string corpName = Path.ChangeExtension(fileName, null);
            int size = (int)new System.IO.FileInfo(filePath).Length;

            byte[] bytes = null;

            ContentValues values = new ContentValues();
            var context = CrossCurrentActivity.Current.AppContext;
            ContentResolver contentResolver = context.ContentResolver;

            values.Put(Android.Provider.MediaStore.IMediaColumns.Title, corpName);
            values.Put(Android.Provider.MediaStore.IMediaColumns.MimeType, MimeTypes.GetMimeType(fileName));
            values.Put(Android.Provider.MediaStore.MediaColumns.Size, size);
            values.Put(Android.Provider.MediaStore.IMediaColumns.DisplayName, corpName);

            // MediaStore.Downloads exists from API 29 on; Insert returns the content URI of the
            // new row that the copy below writes into.
            var url = contentResolver.Insert(Android.Provider.MediaStore.Downloads.ExternalContentUri, values);

            try
            {
                bytes = new byte[1024];
                Stream stream = contentResolver.OpenOutputStream(url);

                AssetManager assets = CrossCurrentActivity.Current.Activity.Assets;

                // Content is read from the file at filePath.
                Stream sourceInputStream = System.IO.File.OpenRead(filePath);

                // FileUtils.Copy streams the whole source file into the MediaStore entry; any
                // failure along the way is only written to the console.
                Android.OS.FileUtils.Copy(sourceInputStream, stream);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
    }
}
