// Stand-in for Mono.Android's GestureDetector: tells a down, a single tap and a fling apart from the touch
// events it is given (the fling velocity is the distance over the time between down and up).
using System;
using Android.Runtime;

namespace Android.Views
{
    public class GestureDetector : Java.Lang.Object
    {
        /// <summary>
        /// A fixed slop in pixels, where Android reads the touch slop from ViewConfiguration for
        /// the device's density.
        /// </summary>
        const int TouchSlop = 16;
        readonly IOnGestureListener listener;
        MotionEvent down;

        public GestureDetector(IOnGestureListener listener) { this.listener = listener; }
        public GestureDetector(Android.Content.Context context, IOnGestureListener listener) : this(listener) { }

        /// <summary>
        /// Only Down and Up count here. Move gives false and never OnScroll, and no long press is
        /// timed, so OnShowPress and OnLongPress never come, unlike Android's detector.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    down = e;
                    return listener.OnDown(e);
                case MotionEventActions.Up when down != null:
                    var start = down;
                    down = null;
                    float dx = e.GetX() - start.GetX(), dy = e.GetY() - start.GetY();
                    if (Math.Abs(dx) <= TouchSlop && Math.Abs(dy) <= TouchSlop) return listener.OnSingleTapUp(e);
                    var seconds = Math.Max(1, e.EventTime - start.EventTime) / 1000f;
                    // Any Up past the slop flings here, with no minimum velocity as Android
                    // requires.
                    return listener.OnFling(start, e, dx / seconds, dy / seconds);
                default:
                    return false;
            }
        }

        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener : IJavaObject
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
        }
    }

    public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

    public interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Android.Graphics.Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public interface ISurfaceHolder : IJavaObject
    {
        void AddCallback(ISurfaceHolderCallback callback);
        void RemoveCallback(ISurfaceHolderCallback callback);
    }

    /// <summary>A surface view whose surface exists at once: a callback added to its holder hears SurfaceCreated.</summary>
    public class SurfaceView : View
    {
        public SurfaceView(Android.Content.Context context) : base(context) { Holder = new SurfaceHolder(); }
        public ISurfaceHolder Holder { get; }

        sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            public void AddCallback(ISurfaceHolderCallback callback) => callback.SurfaceCreated(this);
            public void RemoveCallback(ISurfaceHolderCallback callback) { }
        }
    }
}

namespace Android.Graphics
{
    public enum Format { Unknown = 0, Opaque = -1, Translucent = -3, Transparent = -2 }
}
