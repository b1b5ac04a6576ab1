// Stand-in for the Xamarin.AndroidX.DrawerLayout binding: a drawer layout that keeps its lock mode.
using Android.Content;

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : Android.Views.ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public const int LockModeLockedOpen = 2;

        public DrawerLayout(Context context) : base(context) { }

        public int DrawerLockMode { get; private set; }

        public void SetDrawerLockMode(int lockMode) => DrawerLockMode = lockMode;
    }
}
