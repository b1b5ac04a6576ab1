// Stand-in for the Xamarin.AndroidX.Fragment binding's fragment transaction: it keeps the animations set on it.
namespace AndroidX.Fragment.App
{
    public class FragmentTransaction : Java.Lang.Object
    {
        public int EnterAnimation { get; private set; }
        public int ExitAnimation { get; private set; }

        public FragmentTransaction SetCustomAnimations(int enter, int exit)
        {
            EnterAnimation = enter;
            ExitAnimation = exit;
            return this;
        }
    }
}
