/*
 * Platform effect that hides the item labels of a bottom navigation bar found as the second child
 * of the container's first child.
 */
using Android.Views;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid
{
    public class NoShiftEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            // If either level of that layout does not match, the effect returns without changing
            // anything; OnDetached restores nothing either way.
            if ((Container.GetChildAt(0) as ViewGroup) == null) return;

            if ((((ViewGroup)Container.GetChildAt(0)).GetChildAt(1) as BottomNavigationView) == null) return;
            var bottomNavView = (BottomNavigationView)(((ViewGroup)Container.GetChildAt(0)).GetChildAt(1));

            
            bottomNavView.LabelVisibilityMode = Google.Android.Material.BottomNavigation.LabelVisibilityMode.LabelVisibilityUnlabeled;
        }

        protected override void OnDetached()
        {
           
        }
    }
}
