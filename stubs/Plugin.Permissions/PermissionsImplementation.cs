// Stand-in for Plugin.Permissions' Android entry point: an activity hands the system's permission answers on.
// The device stand-in answers requests itself (CrossPermissions), so nothing waits on these.
using System;

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>The Android binding takes Android.Content.PM.Permission[]; any array is taken here.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }
    }
}
