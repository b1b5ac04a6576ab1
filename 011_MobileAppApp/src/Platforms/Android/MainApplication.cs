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

    /// <summary>
    /// The runtime's unhandled exceptions (the main thread's and the others') are reported by the app.
    /// </summary>
    public override void OnCreate()
    {
        AndroidEnvironment.UnhandledExceptionRaiser += (_, e) => AppGalvelio.HandleUncaughtException(e.Exception);
        AppDomain.CurrentDomain.UnhandledException += (_, e) => AppGalvelio.HandleUncaughtException((Exception)e.ExceptionObject);
        base.OnCreate();
    }
}
