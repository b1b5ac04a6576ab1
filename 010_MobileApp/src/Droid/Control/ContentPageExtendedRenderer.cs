/*
 * Sets the activity's requested orientation from the ContentPageExtended settings when a page
 * attaches, and restores portrait when a landscape-capable page detaches. Pages that do not
 * support landscape, or are not ContentPageExtended, are locked to portrait. Pages that do support
 * it are forced to landscape or left unspecified, depending on ForceLandscape.
 */
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using static Android.OS.Build;
using AndroidApplication = Android.App.Application;
using MobileApp.Ui.Extension;

namespace MobileApp.Droid.Control
{
    public class ContentPageExtendedRenderer : PageRenderer
    {
        Context context;

        public ContentPageExtendedRenderer(Context context) : base(context)
        {
            this.context = context;
        }
        /// <summary>
        /// Stays true unless the display was rotated away from Rotation0 when an element attached;
        /// once false it is never set back for this renderer, and OnDetachedFromWindow then leaves
        /// the orientation unchanged.
        /// </summary>
        bool needPortraitOrientationReset = true;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var element = e.NewElement as ContentPageExtended;

                var windowManager = AndroidApplication.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
                // The rotation is read before RequestedOrientation is changed below, so it
                // reflects the device state in which the page was opened.
                if (windowManager.DefaultDisplay.Rotation != SurfaceOrientation.Rotation0)
                {
                    needPortraitOrientationReset = false;
                }

                if (element!=null && element.SupportLandscape)
                {
                    if (element.ForceLandscape)
                    {
                        MobileApp.Droid.MainActivity.Instance.RequestedOrientation = ScreenOrientation.Landscape;
                    }
                    else
                    {
                        MobileApp.Droid.MainActivity.Instance.RequestedOrientation = ScreenOrientation.Unspecified;
                    } 
                }
                else
                {
                    MobileApp.Droid.MainActivity.Instance.RequestedOrientation = ScreenOrientation.Portrait;
                }
            }
        }

        protected override void OnDetachedFromWindow()
        {
            var element = Element as ContentPageExtended;
            // Portrait is restored only for landscape-capable pages, because other pages already
            // requested portrait when they attached.
            if (element != null && element.SupportLandscape)
            {
                if (needPortraitOrientationReset)
                {
                    MobileApp.Droid.MainActivity.Instance.RequestedOrientation = ScreenOrientation.Portrait;
                }
            } 

            base.OnDetachedFromWindow();
        }
    }
}
