using Android.Content;
using MobileApp.Ui.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidPackageManager = Android.Content.PM;
using AndroidView = Android.Views;

namespace MobileApp.Droid.Control
{
    /// <summary>
    /// Android renderer for <see cref="ImageViewerCarouselPage"/>
    /// </summary>
    public class ImageViewerCarouselPageRenderer : CarouselPageRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageViewerCarouselPageRenderer"/> class
        /// </summary>
        /// <param name="context"> The context instance </param>
        public ImageViewerCarouselPageRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// React on change of the specified Xamarin carousel page.
        /// </summary>
        /// <param name="e"> The Xamarin carousel page </param>
        protected override void OnElementChanged(ElementChangedEventArgs<CarouselPage> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // Landscape is only unlocked for pages that opt in. The cast throws for any other
                // CarouselPage type.
                if ((this.Element as ImageViewerCarouselPage).SupportLandscape)
                {
                    MainActivity.Instance.RequestedOrientation = AndroidPackageManager.ScreenOrientation.Unspecified;
                }
            }
        }

        /// <summary>
        /// React on interception of a touch event.
        /// </summary>
        /// <param name="ev">The intercepted event.</param>
        /// <returns>Returns true for already intercepted verions. Otherwise false</returns>
        public override bool OnInterceptTouchEvent(AndroidView.MotionEvent ev)
        {
            // Each finger lift toggles the navigation bar and consumes the event, so the base
            // handler never sees Up.
            if (ev.Action == AndroidView.MotionEventActions.Up)
            {
                var element = this.Element as ImageViewerCarouselPage;

                if (element != null)
                {
                    var hasNavigationBar = NavigationPage.GetHasNavigationBar(element);
                    NavigationPage.SetHasNavigationBar(element, !hasNavigationBar);
                    return true;
                }
            }

            return base.OnInterceptTouchEvent(ev);
        }

        /// <summary>
        /// React on view detach from window.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            // Orientation goes back to portrait on detach, but only for pages that unlocked it.
            if ((this.Element as ImageViewerCarouselPage).SupportLandscape)
            {
                MainActivity.Instance.RequestedOrientation = AndroidPackageManager.ScreenOrientation.Portrait;
            }

            base.OnDetachedFromWindow();
        }
    }
}
