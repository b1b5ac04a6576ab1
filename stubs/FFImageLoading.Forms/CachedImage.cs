// Stand-in for the Xamarin.FFImageLoading.Forms package: an image view with cache settings, written from its callers.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An Xamarin.Forms image that also carries the cache settings and placeholders. It raises Finish, on a
    /// worker thread as a real load does, each time a new source has been taken (there is no decoding step here).
    /// A picture the app made itself (a stream source, as a QR code) is kept as the disk cache keeps it, a file of
    /// the app's cache folder named after its content, and the path is printed: the console shows no picture, and
    /// another device's camera takes an image file's path.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public static readonly BindableProperty ErrorPlaceholderProperty =
            BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public TimeSpan? CacheDuration { get; set; }

        public CacheType? CacheType { get; set; }

        public ImageSource LoadingPlaceholder
        {
            get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
            set { SetValue(LoadingPlaceholderProperty, value); }
        }

        public ImageSource ErrorPlaceholder
        {
            get { return (ImageSource)GetValue(ErrorPlaceholderProperty); }
            set { SetValue(ErrorPlaceholderProperty, value); }
        }

        public event EventHandler<CachedImageEvents.FinishEventArgs> Finish;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName && Source != null)
            {
                if (Source is StreamImageSource picture)
                    Keep(picture);
                var args = new CachedImageEvents.FinishEventArgs(Source);
                Task.Run(() => Finish?.Invoke(this, args));
            }
        }

        // Read through the source's own stream: the source's loading state stays the view's.
        static async void Keep(StreamImageSource picture)
        {
            using var stream = await picture.Stream(CancellationToken.None);
            using var content = new MemoryStream();
            stream.CopyTo(content);
            var path = Path.Combine(FileSystem.CacheDirectory, Convert.ToHexString(MD5.HashData(content.ToArray())).ToLowerInvariant());
            File.WriteAllBytes(path, content.ToArray());
            Console.WriteLine($"[image] {path}");
        }
    }

    public static class CachedImageEvents
    {
        public class FinishEventArgs : EventArgs
        {
            public FinishEventArgs(ImageSource source)
            {
                Source = source;
            }

            public ImageSource Source { get; }
        }
    }
}
