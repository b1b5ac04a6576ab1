// Stands in for Xamarin.Essentials 1.8.1 Permissions: a request shows the system's Allow/Deny dialog on the
// console device's screen; the answer is remembered for the app (permissions.json), as a phone does.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unknown, Disabled and Restricted of the real enum are missing; default(PermissionStatus)
    /// names no member here.
    /// </summary>
    public enum PermissionStatus
    {
        Denied = 1,
        Granted = 3
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message)
            : base(message)
        {
        }
    }

    public static class Permissions
    {
        const string Section = "permissions";
        static readonly JsonStore Store = new JsonStore("permissions.json");

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>()
            where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>()
            where TPermission : BasePermission, new() => new TPermission().RequestAsync();

        // Not asked yet counts as denied, as on Android.
        internal static PermissionStatus StatusOf(string name) =>
            Enum.TryParse<PermissionStatus>(Store.Get(Section, name), out var status) ? status : PermissionStatus.Denied;

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();

            public abstract Task<PermissionStatus> RequestAsync();
        }

        public class BasePlatformPermission : BasePermission
        {
            string Name => GetType().Name;

            public override Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(StatusOf(Name));

            /// <summary>
            /// Unlike Essentials on Android, this neither requires the main thread nor checks the
            /// manifest, so it never throws PermissionException.
            /// </summary>
            public override async Task<PermissionStatus> RequestAsync()
            {
                if (StatusOf(Name) == PermissionStatus.Granted)
                    return PermissionStatus.Granted;
                var answer = await StandIn.Ask("Permission", $"Allow {StandIn.AppName} to use {Name}?", new[] { "Allow", "Deny" });
                var status = answer == "Allow" ? PermissionStatus.Granted : PermissionStatus.Denied;
                Store.Set(Section, Name, status.ToString());
                return status;
            }
        }

        public class CalendarWrite : BasePlatformPermission
        {
        }

        public class Camera : BasePlatformPermission
        {
        }

        public class ContactsRead : BasePlatformPermission
        {
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
        }

        public class LocationAlways : BasePlatformPermission
        {
        }

        public class Microphone : BasePlatformPermission
        {
        }

        public class Phone : BasePlatformPermission
        {
        }

        public class Speech : BasePlatformPermission
        {
        }

        public class StorageWrite : BasePlatformPermission
        {
        }
    }
}
