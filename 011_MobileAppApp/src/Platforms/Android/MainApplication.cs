using Android.App;
using Android.Runtime;
using DrameLix.Platforms.Android;

namespace MobileApp.App;

/// <summary>
/// The Android application: builds the app with DrameLix's Android platform when Android creates it.
/// </summary>
[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
    {
    }

    /// <summary>
    /// The platform is created here, once Android has set the application context it takes.
    /// </summary>
    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp(new AndroidPlatform());
}
