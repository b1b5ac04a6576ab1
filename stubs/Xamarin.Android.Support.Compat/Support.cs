// Stand-in for the legacy Xamarin.Android.Support.Compat binding: Android.Support.V4 members, answered by the
// AndroidX.Core stand-in as the support library's successor does.
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => AndroidX.Core.Content.ContextCompat.GetDrawable(context, id);
        public static int GetColor(Context context, int id) => AndroidX.Core.Content.ContextCompat.GetColor(context, id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => AndroidX.Core.Content.ContextCompat.GetColorStateList(context, id);
    }
}

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public class Builder : AndroidX.Core.App.NotificationCompat.Builder
        {
            public Builder(Context context, string channelId) : base(context, channelId) { }
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => AndroidX.Core.App.ActivityCompat.RequestPermissions(activity, permissions, requestCode);
    }
}
