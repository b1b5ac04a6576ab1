/*
 * Checks and requests the storage permission through the Permissions plugin and reduces the result
 * to a bool: Granted gives true, and any other status gives false.
 */
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace MobileApp.Shared.Helpers
{
    public static class PermissionsHelper
    {
        public static async Task<bool> HasWriteExternalStoragePermission()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            return status == PermissionStatus.Granted;
        }

        public static async Task<bool> RequestWriteExternalStoragePermission()
        {
            var result = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
            // Reads the request result by Permission.Storage, so that key must be in the returned
            // dictionary.
            return result[Permission.Storage] == PermissionStatus.Granted;
        }
    }
}
