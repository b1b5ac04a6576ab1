/*
 * Handles completion broadcasts from the system DownloadManager. It looks up the finished download
 * by its id and shows a long toast naming its title when the status is successful. Other actions,
 * unknown ids and unsuccessful downloads produce nothing.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using System;
using static Android.App.DownloadManager;

namespace MobileApp.Droid
{
    public class DownloadManagerReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == Android.App.DownloadManager.ActionDownloadComplete)
            {

                Android.App.DownloadManager downloadManager = (Android.App.DownloadManager)context.GetSystemService(Context.DownloadService);
                // -1 is the default returned when the broadcast carries no download id.
                long downloadReference = intent.GetLongExtra(Android.App.DownloadManager.ExtraDownloadId, -1);

                // Если его нет, выходим
                if (downloadReference == -1) return;

                // The query is filtered to this one id, so the first cursor row, if there is one,
                // is that download.
                Query query = new Query();
                query.SetFilterById(new long[] { downloadReference });
                Android.Database.ICursor cursor = downloadManager.InvokeQuery(query);

                if (cursor != null)
                {
                    if (cursor.MoveToFirst())
                    {
                        // ColumnStatus holds a DownloadStatus value; only Successful leads to the
                        // toast.
                        if ((int)DownloadStatus.Successful == cursor.GetInt(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnStatus)))
                        {
                            string tittle = cursor.GetString(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnTitle));

                            Toast.MakeText(Android.App.Application.Context, "Файл " + tittle + " успешно загружен на устройство",
                                ToastLength.Long).Show();
                        }
                    }
                }
            }
        }
    }
}
