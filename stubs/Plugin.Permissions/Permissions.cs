// Stand-in for the Plugin.Permissions package: runtime permissions, written from their callers.
// They are the device's permissions (Xamarin.Essentials.Permissions): a request shows its Allow/Deny dialog and
// the answer is kept for the app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Essentials = Xamarin.Essentials.Permissions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// Answers Plugin.Permissions calls through Xamarin.Essentials permissions, mapping each
    /// Permission value to one of them and adding no cache of its own.
    /// </summary>
    public enum Permission
    {
        Location,
        Phone,
        Storage,
        Camera
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new DevicePermissions();

        private class DevicePermissions : IPermissions
        {
            public async Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            {
                return Status(await Of(permission).CheckStatusAsync());
            }

            public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                var result = new Dictionary<Permission, PermissionStatus>();
                foreach (var permission in permissions.Distinct())
                {
                    result[permission] = Status(await Of(permission).RequestAsync());
                }

                return result;
            }

            /// <summary>There is no settings screen for this app on the device.</summary>
            public bool OpenAppSettings()
            {
                return false;
            }

            private static Essentials.BasePermission Of(Permission permission) => permission switch
            {
                Permission.Location => new Essentials.LocationWhenInUse(),
                Permission.Phone => new Essentials.Phone(),
                Permission.Camera => new Essentials.Camera(),
                _ => new Essentials.StorageWrite(),
            };

            /// <summary>
            /// The plugin's PermissionStatus also has Disabled and Restricted; this enum lacks
            /// them, so an Essentials Disabled or Restricted status comes back as Unknown.
            /// </summary>
            private static PermissionStatus Status(Xamarin.Essentials.PermissionStatus status) =>
                Enum.TryParse<PermissionStatus>(status.ToString(), out var result) ? result : PermissionStatus.Unknown;
        }
    }
}
