// Stand-in for the PhotoView binding: an image view that zooms (kept as its scale) and raises ViewTap when tapped.
using System;
using Android.Content;
using Android.Util;

namespace UK.CO.Senab.Photoview
{
    public class PhotoView : Android.Widget.ImageView
    {
        public PhotoView(Context context) : base(context) { Click += (s, a) => ViewTap?.Invoke(this, new PhotoViewAttacher.ViewTapEventArgs(0, 0)); }
        public PhotoView(Context context, IAttributeSet attrs) : this(context) { }
        public float MaximumScale { get; set; } = 3;
        public event EventHandler<PhotoViewAttacher.ViewTapEventArgs> ViewTap;
    }

    public class PhotoViewAttacher : Java.Lang.Object
    {
        public class ViewTapEventArgs : EventArgs
        {
            public ViewTapEventArgs(float x, float y) { X = x; Y = y; }
            public float X { get; }
            public float Y { get; }
        }
    }
}
