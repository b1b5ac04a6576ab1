// Stand-in for MAUI's MauiAppCompatActivity (Core's net10.0-android build): the activity of a MAUI head. When Android
// creates it, it opens the window of the head's application (MauiApplication builds the app) with the saved state.
// Compiled into the Android projects that set MauiAndroidHandlers (Microsoft.Maui.Android.props).
using Android.OS;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui
{
    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        IWindow mauiWindow;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var platformApplication = IPlatformApplication.Current;
            if (platformApplication?.Application != null && mauiWindow == null)
            {
                var context = new MauiContext(platformApplication.Services);
                mauiWindow = platformApplication.Application.CreateWindow(new ActivationState(context));
            }
        }
    }
}
