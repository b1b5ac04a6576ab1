/*
 * Checks one runtime permission through the Permissions plugin and asks the user for it when it is
 * not yet granted, returning true only if the final status is Granted. A refusal other than
 * Unknown shows an alert offering to open the app's settings; every non-granted path, including an
 * exception, returns false.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.Shared
{
    public static class Utils
    {
        public static async Task<bool> CheckPermissions(Permission permission)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
                if (status != PermissionStatus.Granted)
                {
                    var rsp = await CrossPermissions.Current.RequestPermissionsAsync(new[] { permission });

                    // The request result is keyed by permission, and its entry replaces the status
                    // from the first check.
                    status = rsp[permission];
                }

                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
                else if (status != PermissionStatus.Unknown)
                {
                    // With no current application or main page, alert is null and the method
                    // returns false without prompting.
                    var alert = Application.Current?.MainPage?.DisplayAlert(permission + " Permission",
                            $"To use this Function, the {permission} Services needs to be enabled and permission granted to this app.",
                            "Settings", "Maybe Later");

                    if (alert == null)
                    {
                        return false;
                    }

                    bool answer = await alert;

                    // True means the user tapped Settings.
                    if (answer)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }
                    return false;
                }

            }
            catch (Exception e)
            {
                await Application.Current?.MainPage?.DisplayAlert("Oops", "Something when wrong", "OK");
            }

            return false;
        }
    }
}
