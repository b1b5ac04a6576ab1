// Stand-in for the Android part of Xamarin.FFImageLoading: ImageService keeps the configuration it is initialized
// with and loads an image from its address over HTTP with the configuration's client (file paths read from disk),
// handing it to an ImageViewAsync as a bitmap drawable; success and error callbacks and retries as asked. Nothing is
// cached beyond the process.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using FFImageLoading.Cache;
using FFImageLoading.Drawables;
using FFImageLoading.Views;
using FFImageLoading.Work;

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public HttpClient HttpClient { get; set; }
    }
}

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();
        static readonly HttpClient DefaultClient = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        internal static HttpClient Client => Instance.Config.HttpClient ?? DefaultClient;
        internal static readonly ConcurrentDictionary<string, byte[]> Loaded = new ConcurrentDictionary<string, byte[]>();

        public Config.Configuration Config { get; private set; } = new Config.Configuration();

        public void Initialize(Config.Configuration configuration) => Config = configuration ?? new Config.Configuration();

        public TaskParameter LoadUrl(string url) => new TaskParameter(url);
    }
}

namespace FFImageLoading.Work
{
    public class TaskParameter
    {
        readonly string url;
        Action success;
        Action<Exception> error;
        int retries;
        internal TaskParameter(string url) { this.url = url; }
        /// <summary>
        /// This stub ignores the cache type: every image goes into the process-wide Loaded
        /// dictionary, unlike FFImageLoading, which keeps memory and disk caches chosen by
        /// CacheType.
        /// </summary>
        public TaskParameter WithCache(CacheType cacheType) => this;
        /// <summary>
        /// This stub ignores the flag and never fades an image in, unlike FFImageLoading, which
        /// animates the image when fading is enabled.
        /// </summary>
        public TaskParameter FadeAnimation(bool enabled) => this;
        /// <summary>
        /// This stub ignores millisecondDelay and retries at once, unlike FFImageLoading, which
        /// waits that long between attempts.
        /// </summary>
        public TaskParameter Retry(int retryCount, int millisecondDelay) { retries = retryCount; return this; }
        public TaskParameter Success(Action action) { success = action; return this; }
        public TaskParameter Error(Action<Exception> action) { error = action; return this; }

        async Task<byte[]> Fetch()
        {
            if (string.IsNullOrEmpty(url)) throw new ArgumentException("No image address.");
            if (ImageService.Loaded.TryGetValue(url, out var cached)) return cached;
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    var bytes = url.Contains("://") ? await ImageService.Client.GetByteArrayAsync(url) : System.IO.File.ReadAllBytes(url);
                    ImageService.Loaded[url] = bytes;
                    return bytes;
                }
                catch when (attempt < retries) { }
            }
        }

        static SelfDisposingBitmapDrawable Drawable(byte[] bytes)
        {
            var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            return new SelfDisposingBitmapDrawable(bitmap);
        }

        public async Task IntoAsync(ImageViewAsync imageView)
        {
            try
            {
                var drawable = Drawable(await Fetch());
                imageView.SetImageDrawable(drawable);
                success?.Invoke();
            }
            catch (Exception ex) { error?.Invoke(ex); }
        }

        public async Task<SelfDisposingBitmapDrawable> AsBitmapDrawableAsync() => Drawable(await Fetch());

        public Task PreloadAsync() => Fetch();
    }
}

namespace FFImageLoading.Drawables
{
    public class SelfDisposingBitmapDrawable : BitmapDrawable
    {
        public SelfDisposingBitmapDrawable(Bitmap bitmap) : base(bitmap) { }
    }
}

namespace FFImageLoading.Views
{
    public class ImageViewAsync : Android.Widget.ImageView
    {
        public ImageViewAsync(Context context) : base(context) { }
        public ImageViewAsync(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}
