using Android.App;
using MobileApp.Platforms.Android.Hooks;

namespace MobileApp.Extensions;

/// <summary>
/// What MauiProgram's Android lifecycle reads from an activity.
/// </summary>
public static class ActivityExtensions
{
    /// <summary>
    /// The bottom safe area of the activity's window: what WindowInsetsListener stored from the system bars'
    /// insets (from Android 15, where the app draws behind the bars), else none.
    /// </summary>
    public static double GetSafeAreaInsetsBottom(this Activity activity) => DeviceHook.SafeAreaBottomIntern;
}
