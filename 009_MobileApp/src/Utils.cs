/*
 * Static helpers shared across the app: toasts, device description strings, label and layout
 * builders styled from application resources, show and hide animations, password-rule messages, a
 * server reachability probe, runtime permission requests and logging. The logging methods pick a
 * sink through GetLogSource, so each LogError or LogInfo call builds a fresh log object from
 * Constants.AppLogSec. Methods that build views or show alerts read Application.Current, so they
 * need the application to be running.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ValtaTra.Engage.Portable;
using MobileApp.Helpers;
using MobileApp.Resx;
using Plugin.Connectivity;
using Plugin.DeviceInfo;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Toasts;
using Xamarin.Forms;

namespace MobileApp
{
    public static class Utils
    {
        /// <summary>
        /// Work is posted to the main thread and not awaited, so the call returns before the toast
        /// shows. The title defaults to the type's name in upper case, and timeSpan is read as
        /// seconds, so 3 gives a three-second toast.
        /// </summary>
        public static void ShowToast(ToastNotificationType type, string message, int timeSpan, string title = null)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var notificator = DependencyService.Get<IToastNotificator>();

                await notificator.Notify(type, title == null ? type.ToString().ToUpper() : title.ToUpper(), message, TimeSpan.FromSeconds(timeSpan)).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Adds the stored device reference and the model; GetDeviceDetailsForLogs gives only
        /// platform and version.
        /// </summary>
        public static string GetDeviceInfo()
        {
            return $"Device Id: {Settings.DeviceReference}, Device Model: {CrossDeviceInfo.Current.Model}, Device Platform: {CrossDeviceInfo.Current.Platform.ToString()}, Device Version: {CrossDeviceInfo.Current.Version}";
        }

        /// <summary>
        /// Both labels take LabelHeadingStyle, and the icon label uses the FontAwesome font, so
        /// icon is meant to be a glyph. They sit side by side with 3 units of top and bottom
        /// padding.
        /// </summary>
        public static StackLayout CreateMainHeading(string text, string icon = null)
        {
            var logoIcon = new Label { Text = icon, FontSize = 16, FontFamily = "FontAwesome" };
            logoIcon.Style = Application.Current.Resources["LabelHeadingStyle"] as Style;

            var logoHeading = new Label { Text = text, FontSize = 16 };
            logoHeading.Style = Application.Current.Resources["LabelHeadingStyle"] as Style;


            var accountLabelStack = new StackLayout
            {
                Padding = new Thickness(0, 3),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Children = { logoIcon, logoHeading }
            };

            return accountLabelStack;
        }

        public static Label CreateLabelHeading(string text, LayoutOptions xDirection, string icon = null)
        {
            var fieldHeading = new Label { Text = text };
            fieldHeading.Style = Application.Current.Resources["LabelFieldHeadingStyle"] as Style;
            fieldHeading.HorizontalOptions = xDirection;

            return fieldHeading;
        }

        /// <summary>
        /// The margin is set only when one is passed; otherwise the label keeps its style or
        /// default margin.
        /// </summary>
        public static Label CreateLabelValue(string text, LayoutOptions xDirection, string icon = null, Thickness? margin = null)
        {
            var fieldValue = new Label { Text = text };
            fieldValue.Style = Application.Current.Resources["LabelFieldValueStyle"] as Style;
            fieldValue.HorizontalOptions = xDirection;

            if (margin.HasValue)
            {
                fieldValue.Margin = margin.Value;
            }

            return fieldValue;
        }

        /// <summary>
        /// scale defaults to 0, so a layout built without one starts shrunk to nothing until
        /// ShowLayout animates it to 1.
        /// </summary>
        public static StackLayout CreateStackLayout(Thickness padding, int spacing, int scale = 0)
        {
            return new StackLayout { Padding = padding, Spacing = spacing, Scale = scale };
        }

        /// <summary>
        /// Only the first character is raised and the rest are lowered, so "hELLO wORLD" becomes
        /// "Hello world". Null and empty input come back unchanged.
        /// </summary>
        public static string ToTitleCase(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var charArray = value.ToLower().ToCharArray();
            charArray[0] = char.ToUpper(charArray[0]);

            return new string(charArray);
        }

        /// <summary>
        /// Scales back up to 1 and fades Opacity back to 1, so a layout hidden by HideLayout
        /// becomes visible again.
        /// </summary>
        public static void ShowLayout(StackLayout stackLayout)
        {
            stackLayout.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
            stackLayout.FadeTo(1, Constants.AnimationSpeed, Easing.SinIn);
        }

        public static void HideLayout(StackLayout stackLayout)
        {
            // Only opacity is animated; scale and IsVisible are left as they are, and the
            // animation is not awaited.
            stackLayout.FadeTo(0, Constants.AnimationSpeed, Easing.SinIn);
        }      

        /// <summary>
        /// Builds one bullet line per failed rule that has a user-facing message, in the order
        /// Enum.GetValues returns, sorted by underlying value. For example, MinLength | UpperCase
        /// yields two lines: the minimum length text filled from PasswordPolicy, then the
        /// upper-case text filled with 1.
        /// </summary>
        public static string GetPasswordFailedCriteria(PasswordRules failedRules)
        {
            PasswordPolicy passPolicy = new PasswordPolicy();
            // Check and see if ALL the PasswordRules are present
            Array PassList = Enum.GetValues(typeof(PasswordRules));

            // return the properties that failed
            StringBuilder failedRulesString = new StringBuilder();

            foreach (PasswordRules rule in PassList)
            {
                // A rule counts as failed when all of its bits are set in failedRules.
                if ((failedRules & rule) == rule) // The rule failed
                {
                    switch (rule)
                    {
                        // These rules can match but add no text to the message.
                        case PasswordRules.None:
                        case PasswordRules.CONFIRMPASSWORD_FAIL:
                        case PasswordRules.LowerCase:
                        case PasswordRules.NONMATCH:
                        case PasswordRules.NOTBLANK:
                        case PasswordRules.SAMEAS_OLD:
                        case PasswordRules.UNKNOWN:
                            break;
                        case PasswordRules.MinLength:
                            failedRulesString.AppendLine($"• {string.Format(AppResources.MinLengthText, passPolicy.MinLength)}");
                            break;
                        case PasswordRules.MaxLength:
                            failedRulesString.AppendLine($"• {string.Format(AppResources.MaxLengthText, passPolicy.MaxLength)}");
                            break;
                        case PasswordRules.Numeric:
                            failedRulesString.AppendLine($"• {string.Format(AppResources.NumberText, 1)}");
                            break;
                        case PasswordRules.UpperCase:
                            failedRulesString.AppendLine($"• {string.Format(AppResources.UpperCaseText, 1)}");
                            break;
                        case PasswordRules.SpecialChar:
                            failedRulesString.AppendLine($"• {string.Format(AppResources.SpecialCharText, 1)}");
                            break;
                    }
                }
            }

            return failedRulesString.ToString();
        }

        /// <summary>
        /// Sends a plain GET to Constants.SoapUrl, and only a success status code counts as
        /// running. Any exception, such as no network, is logged and reported as false instead of
        /// thrown.
        /// </summary>
        public static async Task<bool> IsServiceRunning(bool forceCheck = false)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(new Uri(Constants.SoapUrl));
                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, "IsServiceRunning", "Unable to connect to a server IsServiceRunning ");
                return false;
            }
        }

        /// <summary>
        /// Asks the user only when the permission is not already granted. If the request is
        /// refused, an alert offers to open the app settings; the status returned is still the one
        /// from the request. If the result lacks the permission key, the earlier status is
        /// returned.
        /// </summary>
        public static async Task<PermissionStatus> CheckPermissions(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            if (status != PermissionStatus.Granted)
            {
                var permissionResult = await CrossPermissions.Current.RequestPermissionsAsync(new[] { permission });

                // Check and see if the dictionary key contains the desired permission
                if (permissionResult.ContainsKey(permission))
                {
                    status = permissionResult[permission];

                    if (permissionResult[permission] != PermissionStatus.Granted)
                    {
                        status = permissionResult[permission];

                        var alertTask = Application.Current?.MainPage?.DisplayAlert($"{string.Format(AppResources.PermissionTitleText, permission)}",
                                $"{string.Format(AppResources.PermissionDesc, permission)}", AppResources.SettingsText, AppResources.MaybeText);

                        // With no application or main page there is nowhere to show the alert, so
                        // the refused status is returned without prompting.
                        if (alertTask == null)
                        {
                            return status;
                        }

                        // DisplayAlert yields true for the accept button, here the Settings text.
                        if (await alertTask)
                        {
                            CrossPermissions.Current.OpenAppSettings();
                        }

                        return status;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// A non-empty LogSource overrides Constants.AppLogSec. "AppCenter" and "DB" pick those
        /// sinks, and any other name falls back to TextLog.
        /// </summary>
        static IAppLog GetLogSource(string LogSource = null)
        {
            IAppLog _source;
            string _sourceName = Constants.AppLogSec;

            // If can be forced as system or development if is passed
            if (!string.IsNullOrEmpty(LogSource))
                _sourceName = LogSource;

            switch (_sourceName)
            {
                case "AppCenter":
                    _source = new AppCenterLog();
                    break;
                case "DB":
                    _source = new DatabaseLog();
                    break;
                default:
                    _source = new TextLog();
                    break;
            }

            return _source;
        }

        /// <summary>
        /// Declared as an extension, so callers can write ex.LogError(...); it always uses the
        /// default source.
        /// </summary>
        public static void LogError(this Exception ex, string methodName, string ExtraMessage = null)
        {
            GetLogSource().LogError(ex, methodName, ExtraMessage);
        }

        public static void LogInfo(string logName, string methodName, string ExtraMessage = null)
        {
            GetLogSource().LogInfo(logName, methodName, ExtraMessage);
        }

        public static string GetDeviceDetailsForLogs()
        {
            return $"Device Platform: {CrossDeviceInfo.Current.Platform.ToString()}, Device Version: {CrossDeviceInfo.Current.Version}";
        }
    }
}
