// Stand-in for the Xamarin.AndroidX.ViewPager binding: a pager that keeps its adapter and current page and
// tells its listeners when the page changes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException();
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void NotifyDataSetChanged() { }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
    }

    public class ViewPager : ViewGroup
    {
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        PagerAdapter adapter;
        int currentItem;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                RemoveAllViews();
                if (adapter != null && adapter.Count > 0) adapter.InstantiateItem(this, currentItem = 0);
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem(value, false);
        }

        /// <summary>
        /// Stored only; the pager here never instantiates pages beyond the first one.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            // An index outside the adapter is ignored here, whereas the real ViewPager clamps it
            // to the first or last page; smoothScroll is ignored and no scroll callbacks fire.
            if (adapter == null || item < 0 || item >= adapter.Count || item == currentItem) return;
            currentItem = item;
            foreach (var l in listeners.ToArray()) l.OnPageSelected(item);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => listeners.Remove(listener);
        public void ClearOnPageChangeListeners() => listeners.Clear();

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
    }
}
