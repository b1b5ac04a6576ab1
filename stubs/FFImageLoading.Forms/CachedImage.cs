// Stand-in for the Xamarin.FFImageLoading.Forms package: an image view with cache settings, written from its callers.
using System;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An Xamarin.Forms image that also carries the cache settings and placeholders. It raises Finish, on a
    /// worker thread as a real load does, each time a new source has been taken (there is no decoding step here).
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
                var args = new CachedImageEvents.FinishEventArgs(Source);
                Task.Run(() => Finish?.Invoke(this, args));
            }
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
