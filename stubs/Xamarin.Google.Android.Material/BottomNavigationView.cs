// Stand-in for the Xamarin.Google.Android.Material binding: the bottom navigation view with the label mode the
// heads set.
using Android.Content;

namespace Google.Android.Material.BottomNavigation
{
    public static class LabelVisibilityMode
    {
        public const int LabelVisibilityAuto = -1;
        public const int LabelVisibilitySelected = 0;
        public const int LabelVisibilityLabeled = 1;
        public const int LabelVisibilityUnlabeled = 2;
    }

    public class BottomNavigationView : global::Android.Widget.FrameLayout
    {
        public BottomNavigationView(Context context) : base(context) { }
        public int LabelVisibilityMode { get; set; } = BottomNavigation.LabelVisibilityMode.LabelVisibilityAuto;
    }
}
