/*
 * Shows and hides a full-screen AndHUD overlay on Android for the shared loading-dialog interface.
 * The class is registered with the Xamarin.Forms dependency service so shared code can resolve it.
 * Each call reads the current activity from ActivityLifeCycleListener, and both show methods
 * return false without displaying anything when no activity is known.
 */
using Android.App;
using Android.Graphics.Drawables;
using AndroidHUD;
using MobileApp.DependencyService;
using MobileApp.Droid.DependencyService;
using MobileApp.Droid.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(LoadingDialog))]

namespace MobileApp.Droid.DependencyService
{
    public class LoadingDialog : ILoadingDialog
    {
        public bool ShowLoader(string message)
        {
            var activity = ActivityLifeCycleListener.Activity;

            if (activity != null)
            {
                AndHUD.Shared.Show(
                    activity,
                    message,
                    -1,
                    MaskType.Black);
                return true;
            }

            return false;
        }

        public bool ShowSuccessMessage(string message)
        {
            var activity = ActivityLifeCycleListener.Activity;

            if (activity != null)
            {
                // The success overlay shows the tick drawable from the app's resources above the
                // message.
                AndHUD.Shared.ShowImage(activity,
                    global::Android.Support.V4.Content.ContextCompat.GetDrawable(activity, Resource.Drawable.tick),
                    message,
                    MaskType.Black);
                return true;
            }

            return false;
        }

        public void Dismiss()
        {
            var activity = ActivityLifeCycleListener.Activity;
            // Dismiss does not skip the call when no activity is known; it passes null to AndHUD
            // instead.
            if (activity != null)
                AndHUD.Shared.Dismiss(activity);
            else
                AndHUD.Shared.Dismiss(null);
        }
    }
}
