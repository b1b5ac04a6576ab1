// Stand-in for MAUI's Android ActivityStateManager (Essentials' net10.0-android build): the activity in the foreground,
// as the Android stand-in's device keeps it. Internal: each Android project compiles its own copy.
using Android.App;

namespace Microsoft.Maui.ApplicationModel
{
    interface IActivityStateManager
    {
        Activity GetCurrentActivity();
    }

    static class ActivityStateManager
    {
        public static IActivityStateManager Default { get; } = new DeviceActivityStateManager();

        sealed class DeviceActivityStateManager : IActivityStateManager
        {
            public Activity GetCurrentActivity() => Platform.CurrentActivity;
        }
    }
}
