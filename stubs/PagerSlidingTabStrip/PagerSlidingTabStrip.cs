// Stand-in for the PagerSlidingTabStrip binding: a strip with a tab per page of its pager; tapping one selects the page.
using Android.Content;
using Android.Support.V4.View;
using Android.Util;

namespace com.refractored
{
    public class PagerSlidingTabStrip : Android.Widget.LinearLayout
    {
        public PagerSlidingTabStrip(Context context) : base(context) { }
        public PagerSlidingTabStrip(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetViewPager(ViewPager pager)
        {
            RemoveAllViews();
            for (var i = 0; pager.Adapter != null && i < pager.Adapter.Count; i++)
            {
                var position = i;
                var tab = new Android.Widget.Button(Context) { Text = "[tab] " + pager.Adapter.GetPageTitleFormatted(i) };
                tab.Click += (s, a) => pager.SetCurrentItem(position, true);
                AddView(tab);
            }
        }
    }
}
