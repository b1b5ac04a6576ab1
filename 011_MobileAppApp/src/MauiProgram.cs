using Plugin.Maui.Audio;
#if ANDROID
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
#endif
using BarcodeScanning;
using CommunityToolkit.Maui;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.LifecycleEvents;
using DrameLix;
using MobileApp.App.Configuration;
using MobileApp.App.Extensions;
#if ANDROID
using MobileApp.App.Platforms.Android.Callbacks;
using MobileApp.App.Platforms.Android.Extensions;
#endif
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using SkiaSharp.Views.Maui.Controls.Hosting;
using DrameLix.Communication.Services.Interfaces;
using DrameLix.Extensions;
using DrameLix.Util;

namespace MobileApp.App;

public static class MauiProgram
{
    //We do not apply mocking here since we don't use MobileAppGalvelio but AppGalvelio for Android
    public static MauiApp CreateMauiApp(IPlatform platform)
    {
        // Passed to the controller and processor registrations; kept as a constant false for this
        // Android entry point.
        const bool ApplyMocking = false;

        MauiAppBuilder builder = MauiApp.CreateBuilder()
                                        .UseMauiApp<AppGalvelio>()
                                        .UseBarcodeScanning()
                                        .UseSkiaSharp()
                                        .ConfigureFonts(configuration =>
                                         {
                                             configuration.AddFont("Diodrum-Regular.ttf", "Diodrum");

                                             configuration.AddFont("Muli-Bold.ttf", "Muli-Bold");
                                             configuration.AddFont("Muli-BoldItalic.ttf", "Muli-BoldItalic");
                                             configuration.AddFont("Muli-Italic.ttf", "Muli-Italic");
                                             configuration.AddFont("Muli-Regular.ttf", "Muli-Regular");
                                             configuration.AddFont("Mulish-400.ttf", "Mulish-400");
                                             configuration.AddFont("Mulish-600.ttf", "Mulish-600");
                                             configuration.AddFont("Mulish-700.ttf", "Mulish-700");
                                             configuration.AddFont("Mulish-800.ttf", "Mulish-800");
                                         })
                                        .UseMauiCommunityToolkit()
                                        .UseLocalizationResourceManager(settings =>
                                         {
                                             settings.AddResource(AppResources.ResourceManager);
                                             // Restores the culture last used when the app starts.
                                             settings.RestoreLatestCulture(true);
                                         })
                                        .RegisterVdkFramework(platform, MobileAppStartup.GetConfig(MobileAppStartup.GetEnvironment()))
                                        .RegisterHandlers()
                                        .RegisterControllers(ApplyMocking)
                                        .RegisterProcessors(ApplyMocking)
                                        .RegisterServices()
                                        .RegisterManagers()
                                        .RegisterSigners()
                                        .RegisterViewModels()
                                        .RegisterPages();

        builder.Services.AddSingleton(typeof(IAudioManager), typeof(AudioManager));

        // The workarounds must be added before Build; the resolver is set only after Build, so
        // DependencyUtils cannot resolve services while the builder is still being configured.
        MauiApp app = ApplyModalWindowWorkarounds(builder).Build();
        DependencyUtils.UseResolver(app);

        return app;
    }

#if ANDROID
    /// <summary>
    /// Applies workarounds for issue in DotNet MAUI related to modal pages that use their own window (e.g. Syncfusion top sheet): https://github.com/dotnet/maui/issues/21364.
    /// It changes the callback of the window and removes the first call to OnWindowFocusChanged.
    /// </summary>
    /// <param name="builder">The builder to configure</param>
    private static MauiAppBuilder ApplyModalWindowWorkarounds(MauiAppBuilder builder)
    {
        return builder.ConfigureLifecycleEvents(x => x.AddAndroid(androidLifecycleBuilder => androidLifecycleBuilder.OnCreate((activity, _) =>
        {
            try
            {
                // Only a ComponentActivity has a fragment manager to hook, so other activities are
                // left as they are.
                if (activity is not AndroidX.Activity.ComponentActivity fragmentActivity)
                {
                    return;
                }

                Microsoft.Maui.Platform.ContextExtensions.GetFragmentManager(fragmentActivity)?.RegisterFragmentLifecycleCallbacks(
                    new CustomFragmentLifecycleCallbacks((manager, fragment) =>
                {
                    try
                    {
                        // Runs for each fragment the callback reports; only dialog fragments that
                        // already have a platform window are changed.
                        if (fragment is AndroidX.Fragment.App.DialogFragment dialog)
                        {
                            if (dialog.Dialog?.Window != null)
                            {
                                // Mirror code from https://github.com/dotnet/maui/blob/main/src/Core/src/Platform/Android/WindowExtensions.cs EnableEdgeToEdge
                                var statusBarStyle = new SystemBarStyle(global::Android.Graphics.Color.Transparent
                                    , global::Android.Graphics.Color.Transparent
                                    , global::Android.Content.Res.UiMode.NightUndefined, _ => PreferencesUtils.GetBool("StatusBarIsDarkColor"));

                                var navigationBarStyle = SystemBarStyle.Auto(ActivityExtensions.DefaultLightScrim,
                                    ActivityExtensions.DefaultDarkScrim);

                                // Gives the dialog window the same edge-to-edge layout as the main
                                // activity, so dialog content lines up with the system bars.
                                ActivityExtensions.EnableEdgeToEdge(dialog.Dialog!.Window!, dialog.Dialog.Window!.DecorView.Resources!,
                                    statusBarStyle, navigationBarStyle);

                                var window = dialog.Dialog?.Window;
                                if (window != null)
                                {
                                    // Wraps the existing callback rather than replacing it, so
                                    // calls can still be forwarded to the original.
                                    window.Callback = new CustomWindowCallback(window.Callback);
                                    // The window object itself is stored in preferences;
                                    // PreferencesUtils.ClearAll in OnStart removes this entry.
                                    PreferencesUtils.Set("ModalWindow", window);    // Save window to be able to reset to original callback at the appropriate moment
                                }
                            }
                        }
                    }
                    catch { }
                }), false);
            }
            catch { }
        })));
    }
#else
    // The workarounds are for Android's modal windows; without that platform the builder is left as it is.
    private static MauiAppBuilder ApplyModalWindowWorkarounds(MauiAppBuilder builder) => builder;
#endif
}
