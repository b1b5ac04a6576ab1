// Stand-in for the Android members of MAUI's handlers and colours (Core's and Controls.Compatibility's
// net10.0-android builds) that the heads call: a handler's Android context (the activity the MAUI app runs in) and
// the conversion of a MAUI colour to an Android one. Internal: each Android project compiles its own copy.
using Android.Content;

namespace Microsoft.Maui.Handlers
{
    static class AndroidHandlerExtensions
    {
        extension(IElementHandler handler)
        {
            public Context Context => (global::Android.Content.Context)Microsoft.Maui.ApplicationModel.Platform.CurrentActivity ?? Microsoft.Maui.ApplicationModel.Platform.AppContext;
        }
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Microsoft.Maui.Graphics.Color color)
            => new global::Android.Graphics.Color((int)(255 * color.Red), (int)(255 * color.Green), (int)(255 * color.Blue), (int)(255 * color.Alpha));
    }
}
