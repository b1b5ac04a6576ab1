// Stand-in for the AndHUD package: the overlay shows one message at a time over the activity, as the device's
// progress dialog with that message (the device's screen shows it busy until it is dismissed); its image is kept
// as state, nothing is drawn.
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;

namespace AndroidHUD
{
    public enum MaskType { None = 1, Clear = 2, Black = 3 }

    public class AndHUD
    {
        private ProgressDialog overlay;

        public static AndHUD Shared { get; } = new AndHUD();

        public bool IsShowing { get; private set; }
        public string CurrentStatus { get; private set; }
        public Drawable CurrentImage { get; private set; }

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black) => Show(context, status, (Drawable)null);

        public void ShowImage(Context context, Drawable drawable, string status = null, MaskType maskType = MaskType.Black) => Show(context, status, drawable);

        public void Dismiss(Context context = null)
        {
            overlay?.Dismiss();
            overlay = null;
            IsShowing = false;
            CurrentStatus = null;
            CurrentImage = null;
        }

        private void Show(Context context, string status, Drawable image)
        {
            overlay?.Dismiss();
            overlay = new ProgressDialog(context);
            overlay.SetMessage(status);
            overlay.SetCancelable(false);
            overlay.Show();
            CurrentStatus = status;
            CurrentImage = image;
            IsShowing = true;
        }
    }
}
