// Stand-in for Microsoft.Maui.Controls.Compatibility.Platform.Android.ResourceManager (the compatibility
// package's Android build): drawables looked up by name in the app's resources.
using Android.Content;
using Android.Graphics.Drawables;

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    public static class ResourceManager
    {
        public static Drawable GetDrawable(Context context, string name)
        {
            var id = context.Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(name), "drawable", context.PackageName);
            return id == 0 ? null : context.Resources.GetDrawable(id);
        }
    }
}
