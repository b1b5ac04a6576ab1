// Stands in for the binding's com.viewpagerindicator.CirclePageIndicator (its Java library is not served here):
// one circle per page of the pager it is given, the current page filled; it follows the pager and hands page
// changes on to its listener.
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using AndroidX.ViewPager.Widget;

namespace ViewPagerIndicator
{
    [Register("com/viewpagerindicator/CirclePageIndicator", DoNotGenerateAcw = true)]
    public class CirclePageIndicator : Android.Views.View, IPageIndicator
    {
        private ViewPager _viewPager;
        private ViewPager.IOnPageChangeListener _listener;

        public CirclePageIndicator(Context context) : base(context)
        {
        }

        public bool Centered { get; set; }
        public int FillColor { get; set; }
        public int PageColor { get; set; }
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
        public float Radius { get; set; }

        /// <summary>The page shown as filled.</summary>
        public int CurrentPage { get; private set; }

        public int PageCount => _viewPager?.Adapter?.Count ?? 0;

        public void SetViewPager(ViewPager view)
        {
            _viewPager?.RemoveOnPageChangeListener(this);
            _viewPager = view;
            _viewPager.AddOnPageChangeListener(this);
            CurrentPage = view.CurrentItem;
            Invalidate();
        }

        public void SetViewPager(ViewPager view, int initialPosition)
        {
            SetViewPager(view);
            SetCurrentItem(initialPosition);
        }

        public void SetCurrentItem(int item)
        {
            _viewPager.CurrentItem = item;
            CurrentPage = item;
            Invalidate();
        }

        public void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener) => _listener = listener;

        public void NotifyDataSetChanged() => Invalidate();

        public void OnPageScrollStateChanged(int state) => _listener?.OnPageScrollStateChanged(state);

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) => _listener?.OnPageScrolled(position, positionOffset, positionOffsetPixels);

        public void OnPageSelected(int position)
        {
            CurrentPage = position;
            Invalidate();
            _listener?.OnPageSelected(position);
        }
    }
}
