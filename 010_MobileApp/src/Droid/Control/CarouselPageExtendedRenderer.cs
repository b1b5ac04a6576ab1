/*
 * Extends the carousel page renderer with a dot page indicator above the ViewPager and with swipe
 * detection in four directions, and forwards both to the CarouselPageExtended element. On first
 * attach, OnElementChanged takes the ViewPager from the first child and routes its touches to a
 * GestureDetector. It also inserts the indicator and subscribes the swipe and PagesModified
 * handlers; detaching removes the touch and swipe subscriptions. OnLayout divides the space
 * between the indicator and the pager, and it links the indicator to the pager once an adapter
 * exists.
 */
using System;
using System.ComponentModel;
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;
using ViewPagerIndicator;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using MobileApp.Ui.Extension;
using MobileApp.Droid.Helpers;
using Android.Content;

namespace MobileApp.Droid.Control
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "No better way.")]
    public class CarouselPageExtendedRenderer : CarouselPageRenderer, ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// Height in pixels of the indicator strip, reserved only when there is more than one page.
        /// </summary>
        private const int PageIndicatorHeight = 50;
        private CustomGestureListener listener;
        private GestureDetector detector;
        CirclePageIndicator pageIndicator;
        private ViewPager viewPager;
        /// <summary>
        /// Set once the indicator has received the pager, so SetViewPager runs only on the first
        /// layout that finds an adapter; PagesModifed links it again after the pages change.
        /// </summary>
        private bool indicatorLinkedToViewpager;
        private Context context;

        public CarouselPageExtendedRenderer(Context context) : base(context)
        {
            this.context = context;
            listener = new CustomGestureListener();
            detector = new GestureDetector(listener);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CarouselPage> e)
        {
            base.OnElementChanged(e);
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // A null NewElement means the renderer is being detached, so the touch handler and the
            // four swipe handlers are removed.
            if (e.NewElement == null)
            {
                if (ViewGroup != null && ViewGroup.ChildCount > 0)
                {
                    var pager = ViewGroup.GetChildAt(0) as ViewPager;
                    if (pager != null)
                    {
                        pager.Touch -= HandleTouch;
                    }
                }

                listener.OnSwipeLeft -= HandleOnSwipeLeft;
                listener.OnSwipeRight -= HandleOnSwipeRight;
                listener.OnSwipeUp -= HandleOnSwipeUp;
                listener.OnSwipeDown -= HandleOnSwipeDown;
            }

            // Runs only on the first attach; the indicator is inserted at index 0, ahead of the
            // pager in the child list, and reports page changes back to this renderer.
            if (e.OldElement == null)
            {
                if (ViewGroup != null && ViewGroup.ChildCount > 0)
                {
                    viewPager = ViewGroup.GetChildAt(0) as ViewPager;
                    if (viewPager != null)
                    {
                        viewPager.Touch += HandleTouch;

                        pageIndicator = new CirclePageIndicator(base.Context);
                        pageIndicator.SetBackgroundColor(Android.Graphics.Color.Transparent);
                        pageIndicator.SetPadding(5, 5, 5, 5);
                        pageIndicator.FillColor = Android.Graphics.Color.Black.ToArgb();
                        pageIndicator.PageColor = Android.Graphics.Color.Gray.ToArgb();
                        pageIndicator.Centered = true;
                        pageIndicator.Radius = 12f;
                        pageIndicator.SetOnPageChangeListener(this);
                        AddView(pageIndicator, 0);
                    }
                }

                // These swipe subscriptions are the ones the detach branch above removes.
                listener.OnSwipeLeft += HandleOnSwipeLeft;
                listener.OnSwipeRight += HandleOnSwipeRight;
                listener.OnSwipeUp += HandleOnSwipeUp;
                listener.OnSwipeDown += HandleOnSwipeDown;

                (Element as CarouselPageExtended).PagesModified += PagesModifed;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // When the Forms CurrentPage property changes, the pager's current item is reported to
            // the element, in addition to the selections OnPageSelected passes on.
            if (e.PropertyName == "CurrentPage")
            {
                (Element as CarouselPageExtended).OnPageChanged(viewPager.CurrentItem);
            }
        }

        /// <summary>
        /// The scroll callbacks are required by ViewPager.IOnPageChangeListener and do nothing
        /// here.
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageSelected(int position)
        {
            (Element as CarouselPageExtended).OnPageChanged(position);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Example: with 1080 by 1920 pixels and three pages, the indicator gets the top 1080
            // by 50 strip, and the pager is measured 1080 by 1870 and laid out from y 50 to 1920.
            // With one page or no adapter, indicatorSize stays 0, the pager fills the area and the
            // indicator gets zero height.
            int indicatorSize = 0;

            if (viewPager != null)
            {
                if (viewPager.Adapter != null && viewPager.Adapter.Count > 1 && pageIndicator != null)
                {
                    indicatorSize = PageIndicatorHeight;
                }
                viewPager.Measure(MakeMeasureSpec(r - l, MeasureSpecMode.Exactly), MakeMeasureSpec(b - t - indicatorSize, MeasureSpecMode.Exactly));
                viewPager.Layout(0, indicatorSize, r - l, b - t);
            }

            if (pageIndicator != null)
            {
                if (!indicatorLinkedToViewpager && viewPager.Adapter != null)
                {
                    indicatorLinkedToViewpager = true;
                    pageIndicator.SetViewPager(viewPager);
                }

                pageIndicator.Measure(MakeMeasureSpec(r - l, MeasureSpecMode.Exactly), MakeMeasureSpec(indicatorSize, MeasureSpecMode.Exactly));
                pageIndicator.Layout(0, 0, r - l, indicatorSize);
            }
        }

        /// <summary>
        /// Android measure specs keep the mode in the top two bits and the size in the rest, so
        /// adding the mode value (Exactly is 1 &lt;&lt; 30) to a non-negative size packs both into
        /// one int.
        /// </summary>
        public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
        {
            return size + (int)mode;
        }

        private void PagesModifed(object sender, EventArgs e)
        {
            pageIndicator.SetViewPager(viewPager);
        }

        /// <summary>
        /// The touch event is only observed for swipes; Handled stays false, so the ViewPager still
        /// processes the touch and pages as usual.
        /// </summary>
        private void HandleTouch(object sender, Android.Views.View.TouchEventArgs e)
        {
            detector.OnTouchEvent(e.Event);
            e.Handled = false;
        }

        /// <summary>
        /// Each swipe handler forwards one direction from CustomGestureListener to the matching
        /// element method.
        /// </summary>
        private void HandleOnSwipeLeft(object sender, EventArgs e)
        {
            (Element as CarouselPageExtended).OnSwipeLeft();
        }

        private void HandleOnSwipeRight(object sender, EventArgs e)
        {
            (Element as CarouselPageExtended).OnSwipeRight();
        }


        private void HandleOnSwipeUp(object sender, EventArgs e)
        {
            (Element as CarouselPageExtended).OnSwipeUp();
        }

        private void HandleOnSwipeDown(object sender, EventArgs e)
        {
            (Element as CarouselPageExtended).OnSwipeDown();
        }
    }
}
