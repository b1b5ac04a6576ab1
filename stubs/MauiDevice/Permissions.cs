// The console device's runtime permissions for MAUI apps: MAUI Essentials' Permissions on plain net10.0 has no
// platform part and no hook for one (BasePlatformPermission throws), so at Init the device patches the
// non-platform BasePlatformPermission with Lib.Harmony to answer as a phone does: a request shows the system's
// Allow/Deny dialog on the screen and the answer is kept for the app (permissions.json), as the Xamarin.Forms
// device does for Xamarin.Essentials.
using System.Threading.Tasks;
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;

namespace MauiDevice
{
    internal static class DevicePermissions
    {
        const string Section = "permissions";
        static readonly JsonStore Store = new JsonStore("permissions.json");
        static bool installed;

        internal static void Install()
        {
            if (installed)
                return;
            installed = true;
            var harmony = new Harmony("MauiDevice.Permissions");
            var type = typeof(Permissions.BasePlatformPermission);
            harmony.Patch(AccessTools.Method(type, nameof(Permissions.BasePermission.CheckStatusAsync)), new HarmonyMethod(typeof(DevicePermissions), nameof(CheckStatus)));
            harmony.Patch(AccessTools.Method(type, nameof(Permissions.BasePermission.RequestAsync)), new HarmonyMethod(typeof(DevicePermissions), nameof(Request)));
        }

        // Not asked yet counts as denied, as on Android.
        static PermissionStatus StatusOf(string name) =>
            System.Enum.TryParse<PermissionStatus>(Store.Get(Section, name), out var status) ? status : PermissionStatus.Denied;

        static bool CheckStatus(Permissions.BasePermission __instance, ref Task<PermissionStatus> __result)
        {
            __result = Task.FromResult(StatusOf(__instance.GetType().Name));
            return false;
        }

        static bool Request(Permissions.BasePermission __instance, ref Task<PermissionStatus> __result)
        {
            __result = Ask(__instance.GetType().Name);
            return false;
        }

        static async Task<PermissionStatus> Ask(string name)
        {
            if (StatusOf(name) == PermissionStatus.Granted)
                return PermissionStatus.Granted;
            var answer = await Screen.Ask("Permission", $"Allow {Device.AppName} to use {name}?", "Allow", "Deny");
            var status = answer == "Allow" ? PermissionStatus.Granted : PermissionStatus.Denied;
            Store.Set(Section, name, status.ToString());
            return status;
        }
    }
}
