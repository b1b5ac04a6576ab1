using System;
using System.Net.Http;
using Android.Graphics;

namespace MobileApp.Droid.Control
{
    public partial class ImageExtendedRenderer
    {
        private partial class BitmapDownloaderTask
        {
            private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

            /// <summary>
            /// Downloads the image, decodes it sampled down to about the screen's size, then scales it to
            /// at most the screen's width; null when the download or the decoding fails.
            /// </summary>
            private static Bitmap DownloadRemoteImage(string url)
            {
                byte[] content;
                try
                {
                    content = Client.GetByteArrayAsync(url).Result;
                }
                catch (Exception)
                {
                    return null;
                }

                var metrics = Android.App.Application.Context.Resources.DisplayMetrics;
                decodingOptions.InJustDecodeBounds = true;
                BitmapFactory.DecodeByteArray(content, 0, content.Length, decodingOptions);
                decodingOptions.InSampleSize = CalculateInSampleSize(decodingOptions, metrics.WidthPixels, metrics.HeightPixels);
                decodingOptions.InJustDecodeBounds = false;
                var bitmap = BitmapFactory.DecodeByteArray(content, 0, content.Length, decodingOptions);
                return bitmap == null ? null : ResizedBitmap(bitmap, metrics.WidthPixels);
            }
        }
    }
}
