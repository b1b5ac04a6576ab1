/*
 * Keeps app-wide state in the device's shared storage, and each property reads and writes under a
 * key equal to its own name. It also manages the push-notification registration: SetNewUri records
 * a new token and marks it unsent, and SetMyUri sends it to the server through GarmentApi, marking
 * it sent only after that succeeds. The token is sent again whenever the running app version
 * differs from the version recorded at the last successful send.
 */
using Devices;
using MobileApp.Forms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.BLL
{
    public class GlobalAccess
    {
        /// <summary>
        /// Resolved once, when the class is first used. Every storage-backed property depends on
        /// it, so an IDevice must be registered with DependencyService before then.
        /// </summary>
        public static IDevice Device { get; } = DependencyService.Get<IDevice>();

        public static AccountStatusOutput Cache
        {
            get { return Device.SharedStorage.Get<AccountStatusOutput>("Cache"); }
            set { Device.SharedStorage.Set(value, "Cache"); }
        }

        public static bool NewAddress
        {
            get { return Device.SharedStorage.Get("NewAddress", false); }
            set { Device.SharedStorage.Set(value, "NewAddress"); }
        }

        public static ViewChart WantThis
        {
            get { return Device.SharedStorage.Get<ViewChart>("WantThis"); }
            set { Device.SharedStorage.Set(value, "WantThis"); }
        }
        public static bool IsSignedIn
        {
            get { return Device.SharedStorage.Get("IsSignedIn", false); }
            set { Device.SharedStorage.Set(value, "IsSignedIn"); }
        }
        public static SearchItemsInput SearchSettings
        {
            // The default argument is built on every read, even when a value is stored, so each
            // read of SearchSettings also reads Cache.
            get { return Device.SharedStorage.Get("SearchSettings", GetDefault()); }
            set { Device.SharedStorage.Set(value, "SearchSettings"); }
        }

        private static SearchItemsInput GetDefault()
        {
            // The test-account flag comes from the cached account status and is false when nothing
            // is cached.
            var isText = false;

            if (Cache != null)
            {
                isText = Cache.IsTestAccount;
            }


            // Fixed starting filters: category 1, sub-category 0, the first 100 results, Min 0 and
            // Max 5000.
            return new SearchItemsInput
            {
                IsTestAccount = isText,
                Gender = 0,
                CatagoryId = 1, 
                Take = 100,
                Skip = 0,
                Min = 0,
                Max = 5000,
                SubCatagoryId = 0
            };
        }

        public static LoginResult UserAccount
        {
            get { return Device.SharedStorage.Get<LoginResult>("UserAccount"); }
            set { Device.SharedStorage.Set(value, "UserAccount"); }
        }

        public static bool TermsAccepted
        {
            get { return Device.SharedStorage.Get("TermsAccepted", false); }
            set { Device.SharedStorage.Set(value, "TermsAccepted"); }
        }

        /// <summary>
        /// Not backed by storage: it exists only in memory and resets with the process.
        /// </summary>
        public static Color Color { get; set; }

        public static string RegistrationToken
        {
            get { return Device.SharedStorage.Get<string>("RegistrationToken"); }
            set { Device.SharedStorage.Set(value, "RegistrationToken"); }
        }

        public static int DeviceType
        {
            get { return Device.SharedStorage.Get("DeviceType", 0); }
            set { Device.SharedStorage.Set(value, "DeviceType"); }
        }

        public static bool IsUriSet
        {
            get { return Device.SharedStorage.Get("IsUriSet", false); }
            set { Device.SharedStorage.Set(value, "IsUriSet"); }
        }

        public static void SetNewUri(string token)
        {
            // An unchanged token leaves the sent flag as it is, so the token is not sent again.
            if (RegistrationToken == token)
            {
                return;
            }
            // Fully qualified because this class's own Device property hides Xamarin.Forms.Device.
            // The platform enum is stored as its int value.
            DeviceType = (int)Xamarin.Forms.Device.OS;
            RegistrationToken = token;
            // Clearing the flag makes the next SetMyUri send the new token.
            IsUriSet = false;
        }

        public static async Task SetMyUri()
        {
            // Skips only when the token was already sent and the stored version matches the
            // running app, so an app update triggers a resend.
            if (IsUriSet && LastVersion == Device.GetVersion())
            {
                return;
            }
            // ServerSetNotify reads UserAccount.UserId, so without a signed-in account nothing is
            // sent and both flags stay as they are.
            if(UserAccount == null)
            {
                return;
            }
            // A failed send leaves the flags unset, so the next call tries again.
            if (!await ServerSetNotify())
            {
                return;
            }
            IsUriSet = true;
            LastVersion = Device.GetVersion();
        }

        public static string LastVersion
        {
            get { return Device.SharedStorage.Get<string>("LastVersion"); }
            set { Device.SharedStorage.Set(value, "LastVersion"); }
        }

        public static async Task<bool> ServerSetNotify()
        {
            // Any failure is caught and reported as false, so the caller learns whether the server
            // received the key.
            using (var access = new GarmentApi())
            {
                try
                {
                    await access.SetNotificationKey(new SetNotificationKeyInput
                    {
                        UserID = UserAccount.UserId,
                        DeviceType = DeviceType,
                        RegistrationToken = RegistrationToken,
                        Version = Device.GetVersion()
                    });
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return true;
        }
    }

    
}
