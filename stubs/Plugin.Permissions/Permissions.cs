// Stand-in for the Plugin.Permissions package: runtime permissions, written from their callers.
// A machine has no permission prompt: a permission is unknown until requested, and a request grants it.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Calendar,
        Camera,
        Contacts,
        Location,
        Microphone,
        Phone,
        Photos,
        Reminders,
        Sensors,
        Sms,
        Storage,
        Speech
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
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
        public static IPermissions Current { get; } = new MachinePermissions();

        private class MachinePermissions : IPermissions
        {
            private readonly Dictionary<Permission, PermissionStatus> statuses = new Dictionary<Permission, PermissionStatus>();

            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            {
                lock (statuses)
                {
                    return Task.FromResult(statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);
                }
            }

            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                lock (statuses)
                {
                    foreach (var permission in permissions)
                    {
                        statuses[permission] = PermissionStatus.Granted;
                    }

                    return Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => statuses[p]));
                }
            }

            /// <summary>There is no settings screen for this app on a machine.</summary>
            public bool OpenAppSettings()
            {
                return false;
            }
        }
    }
}
