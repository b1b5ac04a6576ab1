// Stand-in for Xamarin.Android.Support.v7.AppCompat: AppCompatActivity with its support action bar, the toolbar.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar(toolbar);
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar) { Toolbar = toolbar; }
        public Android.Support.V7.Widget.Toolbar Toolbar { get; }
        public bool DisplayHomeAsUp { get; private set; }
        /// <summary>
        /// Unlike Android, setting this leaves the toolbar's Title unchanged.
        /// </summary>
        public string Title { get; set; }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUp = showHomeAsUp;
        /// <summary>
        /// These do nothing here; on Android they change the toolbar's navigation button.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetHomeAsUpIndicator(Drawable indicator) { }
        public void Hide() => IsShowing = false;
        public void Show() => IsShowing = true;
        public bool IsShowing { get; private set; } = true;
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
    }
}
