// Stand-in for the AndHUD package: the overlay shows one message at a time; it is kept as state (what a user
// would see), nothing is drawn.
using Android.Content;
using Android.Graphics.Drawables;

namespace AndroidHUD
{
    public enum MaskType { None = 1, Clear = 2, Black = 3 }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        public bool IsShowing { get; private set; }
        public string CurrentStatus { get; private set; }
        public Drawable CurrentImage { get; private set; }

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black)
        {
            CurrentStatus = status;
            CurrentImage = null;
            IsShowing = true;
        }

        public void ShowImage(Context context, Drawable drawable, string status = null, MaskType maskType = MaskType.Black)
        {
            CurrentStatus = status;
            CurrentImage = drawable;
            IsShowing = true;
        }

        public void Dismiss(Context context = null)
        {
            IsShowing = false;
            CurrentStatus = null;
            CurrentImage = null;
        }
    }
}
