/*
 * Android application class of the MAUI head. When Android starts it, OnCreate first registers the
 * head's Android hook classes with DependencyService, then hands over to MauiApplication, which
 * builds the app through MauiProgram.CreateMauiApp.
 */
using System;
using Android.App;
using Android.Runtime;
using MobileApp.Platforms.Android.Hooks;
using MobileApp.PlatformsHooks;

namespace MobileApp.Platforms.Android;

/// <summary>
/// The head's Android application (MainActivity's MAUI app): the engine's platform hooks are this head's Android
/// ones, then the app is built by MauiProgram.CreateMauiApp.
/// </summary>
[Application]
public class MainApplication : MauiApplication
{
    /// <summary>
    /// Android's runtime calls this constructor with the Java object's handle; it only passes the
    /// handle on to MauiApplication.
    /// </summary>
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    public override void OnCreate()
    {
        // Registration comes before base.OnCreate, which builds the app, so the engine's
        // DependencyService.Get calls made during startup find the Android hooks (App.OpenMainPage
        // asks for INotificationHook).
        RegisterPlatformHooks();
        base.OnCreate();
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();

    /// <summary>
    /// The hooks of Platforms/Android/Hooks (and this folder's Hooks) for the engine's DependencyService.Get calls.
    /// </summary>
    public static void RegisterPlatformHooks()
    {
        // Each line pairs an engine interface with its Android class; DependencyService.Get then
        // returns an instance of that class for the interface.
        Microsoft.Maui.Controls.DependencyService.Register<IDeviceHook, DeviceHook>();
        Microsoft.Maui.Controls.DependencyService.Register<IAudioHook, AudioHook>();
        Microsoft.Maui.Controls.DependencyService.Register<ICookieStoreHook, CookieStoreHook>();
        Microsoft.Maui.Controls.DependencyService.Register<IDeviceMediaPickerHook, DeviceMediaPickerHook>();
        Microsoft.Maui.Controls.DependencyService.Register<IFileSystemHook, FileSystemHook>();
        Microsoft.Maui.Controls.DependencyService.Register<IImageHook, ImageHook>();
        Microsoft.Maui.Controls.DependencyService.Register<IKeyboardHook, KeyboardHook>();
        Microsoft.Maui.Controls.DependencyService.Register<ILocalizerHook, LocalizerHook>();
        Microsoft.Maui.Controls.DependencyService.Register<INotificationHook, NotificationHook>();
        Microsoft.Maui.Controls.DependencyService.Register<ISQLiteDatabaseHook, SQLiteDatabaseHook>();
        Microsoft.Maui.Controls.DependencyService.Register<ISettingsAccessHook, SettingsAccessHook>();
        Microsoft.Maui.Controls.DependencyService.Register<ISpeechTextHook, SpeechTextHook>();
        Microsoft.Maui.Controls.DependencyService.Register<ITextHook, TextHook>();
        Microsoft.Maui.Controls.DependencyService.Register<ITrackerHook, TrackerHook>();
    }
}
