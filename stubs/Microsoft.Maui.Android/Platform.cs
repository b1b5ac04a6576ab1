// Stand-in for the Android members of MAUI's Microsoft.Maui.ApplicationModel.Platform (Essentials'
// net10.0-android build). The served net10.0 Essentials declares an empty public Platform class, so a second
// assembly holding one would be ambiguous (CS0433): each Android project compiles this file as its own source
// (Microsoft.Maui.Android.props), which takes precedence over the referenced class. The state lives on the
// Mono.Android stand-in's device, so every copy sees the same activity.
using Android.App;
using Android.Content;
using Android.OS;

namespace Microsoft.Maui.ApplicationModel
{
    static class Platform
    {
        public static Context AppContext => global::Android.App.Application.Context;

        public static Activity CurrentActivity => AndroidDevice.Current.ForegroundActivity;

        public static void Init(global::Android.App.Application application)
        {
        }

        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
