// Stand-in for the Android member of MAUI's Microsoft.Maui.Platform.ContextExtensions (Core's net10.0-android
// build) that the heads call: the fragment manager of the activity behind a context. Internal, as each Android
// project compiles its own copy (Microsoft.Maui.Android.props).
using Android.App;
using Android.Content;
using FragmentActivity = AndroidX.Fragment.App.FragmentActivity;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace Microsoft.Maui.Platform
{
    static class ContextExtensions
    {
        public static FragmentManager GetFragmentManager(this Context context)
        {
            while (context is not Activity && context is ContextWrapper wrapper)
            {
                context = wrapper.BaseContext;
            }

            return (context as FragmentActivity)?.SupportFragmentManager;
        }
    }
}
