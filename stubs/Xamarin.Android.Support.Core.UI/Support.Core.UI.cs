// Stand-in for Xamarin.Android.Support.Core.UI: ViewPager (the current page's view is its child), PagerAdapter,
// DrawerLayout, SwipeRefreshLayout, NestedScrollView.
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        /// <summary>Makes the page's view a child of the container.</summary>
        public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);
        /// <summary>
        /// Does nothing here, while Android's notifies its pager to rebuild the pages.
        /// </summary>
        public virtual void NotifyDataSetChanged() { }
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int CurrentItem { get; private set; }
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public PagerAdapter Adapter { get => adapter; set { adapter = value; Show(0); } }
        /// <summary>
        /// Android's ViewPager clamps the item to the adapter's range and raises PageSelected only
        /// when the page changes. This stub keeps any item, shows no page when it is out of range,
        /// and always raises the event.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            Show(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }
        void Show(int item)
        {
            CurrentItem = item;
            RemoveAllViews();
            if (adapter != null && item >= 0 && item < adapter.Count) adapter.InstantiateItem(this, item);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : FrameLayout
    {
        public DrawerLayout(Context context) : base(context) { }
        public bool IsDrawerOpen { get; private set; }
        public void OpenDrawer(int gravity) => IsDrawerOpen = true;
        public void CloseDrawers() => IsDrawerOpen = false;
    }

    public class SwipeRefreshLayout : FrameLayout
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        public void SetColorSchemeColors(params int[] colors) { }
        /// <summary>The user's pull-to-refresh.</summary>
        public void PullToRefresh() { Refreshing = true; Refresh?.Invoke(this, EventArgs.Empty); }
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public void SmoothScrollTo(int x, int y) { }
        public bool FullScroll(FocusSearchDirection direction) => true;
    }
}
