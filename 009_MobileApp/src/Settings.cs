/*
 * Keeps app preferences in the cross-platform settings plugin, each as a static property that
 * reads with a fallback default and writes straight through. Localize reads and writes the two
 * language codes, and GetString relies on the saved custom code. DeviceReference and
 * DeviceLanguageCode create and save a value the first time they are read, and DeviceReference
 * also deletes stored credentials when it does so. ClearSettings resets the user-facing values but
 * leaves the device reference, device language and lockout time as they are.
 */
using System;
using Xamarin.Forms;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Plugin.DeviceInfo;

namespace MobileApp
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Fetched from CrossSettings.Current on every access rather than cached; each property
        /// below is a get-or-default and add-or-update over one of these keys.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        /// <summary>
        /// These key strings are the persisted names; changing one leaves values saved under the
        /// old name unreadable.
        /// </summary>
        private const string CustomLanguageCodeKey = "CustomLanguageCode";
        private static readonly string CustomLanguageCodeDefault = string.Empty;

        private const string DeviceLanguageCodeKey = "DeviceLanguageCode";
        private static readonly string DeviceLanguageCodeDefault = string.Empty;

        private const string DeviceTokenKey = "DeviceToken";
        private static readonly string DeviceTokenDefault = string.Empty;

        private const string IsPushRegisteredKey = "IsPushRegistered";
        /// <summary>
        /// A device that never saved this key reads as registered; ClearSettings writes false
        /// rather than restoring this default.
        /// </summary>
        private static readonly bool IsPushRegisteredDefault = true;

        private const string UsePINKey = "UsePIN";
        private static readonly bool UsePINDefault = false;

        private const string CurrentPINKey = "CurrentPIN";
        private static readonly string CurrentPINDefault = string.Empty;

        private const string SelectedIdKey = "SelectedId";
        private static readonly string SelectedIdDefault = string.Empty;

        private const string SelectedAccountKey = "SelectedAccount";
        private static readonly string SelectedAccountDefault = string.Empty;

        private const string PINMultitaskKey = "PINMultitask";
        private static readonly bool PINMultitaskDefault = false;

        /// <summary>
        /// Saved under "LockoutTime", not under the property's own name.
        /// </summary>
        private const string TimeResumeIsValidKey = "LockoutTime";
        /// <summary>
        /// Computed once when the class is initialized, not on each read: if
        /// Constants.PINMinutesToLockout were 5 and Settings were first touched at 10:00 UTC, an
        /// unsaved lockout time would read as 10:05 for the rest of the process.
        /// </summary>
        private static readonly DateTime TimeResumeIsValidDefault = DateTime.UtcNow.AddMinutes(Constants.PINMinutesToLockout);

        /// <summary>
        /// No default field; the getter passes string.Empty itself and treats it as absent.
        /// </summary>
        private const string DeviceReferenceKey = "DeviceReference";

        private const string BillingContactNameKey = "BillingContactName";
        private static readonly string BillingContactNameDefault = string.Empty;



        #endregion

        public static string DeviceReference
        {
            get
            {
                string devRef = AppSettings.GetValueOrDefault(DeviceReferenceKey, string.Empty);
                // An empty or missing stored value triggers generation; the new id is saved at
                // once, so later reads return it without generating again.
                if (string.IsNullOrEmpty(devRef))
                {
                    devRef = CrossDeviceInfo.Current.GenerateAppId(true, CrossDeviceInfo.Current.Platform.ToString(), Constants.BrandCode);
                    AppSettings.AddOrUpdateValue(DeviceReferenceKey, devRef);
                    //
                    // Since we clear devRef, clear login cache info
                    //
                    App.StoreService.DeleteCredentials();
                }
                return devRef;
            }
        }

        public static string CustomLanguageCode
        {
            get
            {
                return AppSettings.GetValueOrDefault(CustomLanguageCodeKey, CustomLanguageCodeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(CustomLanguageCodeKey, value);
            }
        }

        public static string DeviceLanguageCode
        {
            get
            {
                // When nothing is stored, the getter falls back to the device's current code and
                // saves it through the setter, so a read can write.
                if (!string.IsNullOrEmpty(AppSettings.GetValueOrDefault(DeviceLanguageCodeKey, DeviceLanguageCodeDefault)))
                    return AppSettings.GetValueOrDefault(DeviceLanguageCodeKey, DeviceLanguageCodeDefault);
                else
                {
                    // On a fresh install this saves the current code before
                    // Localize.SetDisplayLanguage compares it, so the two match and it takes the
                    // custom-or-device branch.
                    string langCode = DependencyService.Get<ILocalize>().GetCurrent();
                    DeviceLanguageCode = langCode;
                    return langCode;
                }
            }
            set
            {
                AppSettings.AddOrUpdateValue(DeviceLanguageCodeKey, value);
            }
        }

        public static string DeviceToken
        {
            get
            {
                return AppSettings.GetValueOrDefault(DeviceTokenKey, DeviceTokenDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DeviceTokenKey, value);
            }
        }

        public static bool IsPushRegistered
        {
            get
            {
                return AppSettings.GetValueOrDefault(IsPushRegisteredKey, IsPushRegisteredDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(IsPushRegisteredKey, value);
            }
        }

        public static bool UsePIN
        {
            get
            {
                return AppSettings.GetValueOrDefault(UsePINKey, UsePINDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(UsePINKey, value);
            }
        }

        public static string CurrentPIN
        {
            get
            {
                return AppSettings.GetValueOrDefault(CurrentPINKey, CurrentPINDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(CurrentPINKey, value);
            }
        }

        public static string SelectedId
        {
            get
            {
                return AppSettings.GetValueOrDefault(SelectedIdKey, SelectedIdDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SelectedIdKey, value);
            }
        }

        public static string SelectedAccount
        {
            get
            {
                return AppSettings.GetValueOrDefault(SelectedAccountKey, SelectedAccountDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SelectedAccountKey, value);
            }
        }

        public static bool PINMultitask
        {
            get
            {
                return AppSettings.GetValueOrDefault(PINMultitaskKey, PINMultitaskDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(PINMultitaskKey, value);
            }
        }

        public static DateTime TimeResumeIsValid
        {
            get
            {
                return AppSettings.GetValueOrDefault(TimeResumeIsValidKey, TimeResumeIsValidDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(TimeResumeIsValidKey, value);
            }
        }

        /// <summary>
        /// Only the listed keys change: strings are written as null and booleans as false, so
        /// IsPushRegistered ends up false rather than its unsaved default of true.
        /// </summary>
        public static void ClearSettings ()
        {
            CustomLanguageCode = null;
            DeviceToken = null;
            IsPushRegistered = false;
            UsePIN = false;
            CurrentPIN = null;
            SelectedId = null;
            SelectedAccount = null;
            PINMultitask = false;

        }
        
    }
}
