/*
 * Persists app state in the key-value store exposed by Plugin.Settings, with one static property
 * per key: plain values are stored directly, enums as ints, and objects and collections as
 * Json.NET text that is parsed again on every read. Some getters fall back or derive a value:
 * notification preferences come from the stored account when it has them, and the phone id is
 * created on first read. Two queues of pending calls are kept, each a '|'-separated string of
 * "identifier#kind#language" entries, with each call's JSON content under its own key. Calls
 * queued before login move into the main queue when an account is assigned. PendingCallToProcess
 * then returns the head entry until RemovePendingCall drops it.
 */
using System;
using Plugin.Settings.Abstractions;
using System.Collections.ObjectModel;
using WelvaVan.DataObjects.Enums;
using MobileApp.Common.Enums;
using MobileApp.Common.ApiContainer;
using Newtonsoft.Json;
using System.Collections.Generic;
using MobileApp.Logic.Service;

namespace MobileApp.Helpers
{
    public static class Settings
    {
        /// <summary>
        /// Key and empty-string default for the free-form string exposed as GeneralSettings.
        /// </summary>
        private const string SettingsKey = "settings_key";
        private static readonly string SettingsDefault = string.Empty;

        private const string AccountKey = "account_key";
        private const string IsLoggedInKey = "is_logged_in_key";

        private const string ExternalLoginProviderKey = "external_login_provider_key";
        private const string ExternalLoginTokenKey = "external_login_token_key";

        private const string ActiveBeaconRegionsKey = "active_beacon_regions_key";
        private const string ActiveBeaconsKey = "active_beacons_key";

        private const string CurrentLanguageKey = "CurrentLanguage";

        private const string NotificationActiveKey = "NotificationActive";
        private const string NotificationPushTokenKey = "NotificationPushToken";
        private const string NotificationPushVersionKey = "NotificationPushVersion";
        private const string NotificationCategoriesKey = "NotificationCategories";
        private const string NotificationEmailsKey = "NotificationEmailsKey";
        private const string NotificationSmsKey = "NotificationSmsKey";

        private const string PhoneIdKey = "PhoneId";
        private const string DataContentVersionKey = "DataContentVersion";

        private const string DemoApplicationIdKey = "DemoApplicationId";
        private const string DemoApplicationVersionKey = "DemoApplicationVersionKey";
        private const string DemoUserNameKey = "DemoUserName";
        private const string DemoUserPasswordKey = "DemoUserPassword";
        private const string IsDemoKey = "IsDemo";
        private const string IsAccountAppKey = "IsAccountApp";
        private const string CurrentDemoApplicationKey = "CurrentDemoApplication";

        private const string LastNotificationMessageKey = "LastNotificationMessage";

        private const string LastDataContentHashCheckKey = "LastDataContentHashCheck";

        private const string FavoritesKey = "Favorites";

        private const string AppVersionLaunchCountKey = "AppVersionLaunchCount";
        private const string AppVersionKey = "AppVersion";

        private const string PendingCallsKey = "PendingCalls";
        /// <summary>
        /// Format key: string.Format puts a call identifier in {0}, so each queued call's content
        /// lives under its own key.
        /// </summary>
        private const string PendingCallContentKey = "PendingCallContent_{0}";

        private const string PendingCallsBeforeLoggedKey = "PendingCallsBeforeLogged";
        /// <summary>
        /// Same scheme for calls queued before login; the different prefix keeps the two queues
        /// from sharing a content key.
        /// </summary>
        private const string PendingCallContentBeforeLoggedKey = "PendingCallContentBeforeLogged_{0}";

        private const string FirstBluetoothAlwaysRequestKey = "FirstBluetoothAlwaysRequest";

        private const string DeviceMotionRotationValueKey = "DeviceMotionRotationValue";
        private const string LastAdvertisementImageIndexKey = "LastAdvertisementImageIndex";

        private const string QuizCorrectAnswersKey = "QuizCorrectAnswers";
        private const string QuizWrongAnswersKey = "QuizWrongAnswers";
        private const string QuizNextMapPositionsKey = "QuizNextMapPositions";

        private const string AlwaysOnlineForceDisabledKey = "AlwaysOnlineForceDisabled";

        private const string TimeClockParamsKey = "TimeClockParams";
        private const string TimeClockRotationKey = "TimeClockRotation";

        /// <summary>
        /// Resolved on every access, so each property reads and writes the store directly and
        /// nothing is cached in this class.
        /// </summary>
        private static ISettings AppSettings => Plugin.Settings.CrossSettings.Current;

        public static string GeneralSettings
        {
            get
            {
                // Returns the empty string when nothing is stored.
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }

        /// <summary>
        /// Stored as Json.NET text, and every read parses a new object, so changes to a returned
        /// Account are not saved until it is assigned back.
        /// </summary>
        public static Account Account
        {
            get
            {
                string accountString = AppSettings.GetValueOrDefault(AccountKey, null);

                if (string.IsNullOrEmpty(accountString))
                {
                    return null;
                }
                else
                {
                    // Assigning null stores the JSON literal null, which is not empty and parses
                    // back to null, so the getter still returns null after the account is cleared.
                    var account = JsonConvert.DeserializeObject<Account>(accountString);

                    // Callers can read Preferences without a null check, because a missing one is
                    // replaced by an empty instance; the replacement is not written back.
                    if (account != null && account.Preferences == null)
                    {
                        account.Preferences = new AccountPreferences();
                    }

                    return account;
                }
            }
            set
            {
                AppSettings.AddOrUpdateValue(AccountKey, JsonConvert.SerializeObject(value));
                // Null clears the login flag, the external provider and the token. Any other value
                // sets the flag and moves calls queued before login into the main queue.
                if (value == null)
                {
                    IsLoggedIn = false;
                    ExternalLoginProvider = ExternalLoginProvider.None;
                    ExternalLoginToken = null;
                }
                else
                {
                    IsLoggedIn = true;
                    TransferPendingCallsBeforeLogged();
                }
            }
        }

        /// <summary>
        /// Moves each before-login entry whose content is still stored into the main queue, copying
        /// its content to the main content key and deleting the old key. Entries with no stored
        /// content are dropped, because the whole before-login list is cleared afterwards. Example:
        /// before-login "a#2#1|b#2#1" with content only for a, and main "c#2#1", gives main
        /// "c#2#1|a#2#1" and an empty before-login list.
        /// </summary>
        private static void TransferPendingCallsBeforeLogged()
        {
            if (!string.IsNullOrEmpty(PendingCallsBeforeLogged))
            {
                foreach (var pendingCall in new List<string>(PendingCallsBeforeLogged.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)))
                {
                    if (!string.IsNullOrEmpty(pendingCall))
                    {
                        // Each entry must have at least three '#'-separated parts with integer
                        // kind and language. Otherwise indexing or int.Parse throws, the remaining
                        // entries are not moved and the before-login list is not cleared.
                        string[] pendingCallArguments = pendingCall.Split(new char[] { '#' });
                        PendingCall pendingCallToProcess = new PendingCall();
                        pendingCallToProcess.Identifier = pendingCallArguments[0];
                        pendingCallToProcess.CallKind = (CallKind)int.Parse(pendingCallArguments[1]);
                        pendingCallToProcess.Language = (Language)int.Parse(pendingCallArguments[2]);
                        string pendingCallContent = AppSettings.GetValueOrDefault(string.Format(PendingCallContentBeforeLoggedKey, pendingCallArguments[0]), null);
                        if (!string.IsNullOrEmpty(pendingCallContent))
                        {
                            // PendingCalls is read again on each pass, so entries moved earlier in
                            // the loop stay ahead of later ones.
                            string pendingCallsString = PendingCalls;
                            if (!string.IsNullOrEmpty(pendingCallsString))
                            {
                                pendingCallsString += "|";
                            }
                            pendingCallsString += pendingCall;
                            PendingCalls = pendingCallsString;
                            // The content is written under the main key before the old key is
                            // removed, so at least one copy is always stored.
                            AppSettings.AddOrUpdateValue(string.Format(PendingCallContentKey, pendingCallArguments[0]), pendingCallContent);
                            AppSettings.Remove(string.Format(PendingCallContentBeforeLoggedKey, pendingCallArguments[0]));
                        }
                    }
                }

                // Runs after the loop, so entries skipped for lack of content are discarded rather
                // than kept.
                PendingCallsBeforeLogged = null;
            }
        }

        public static bool IsLoggedIn
        {
            get
            {
                return AppSettings.GetValueOrDefault(IsLoggedInKey, false);
            }
            // Private, so only the Account setter changes the login flag, keeping it in step with
            // whether an account is stored.
            private set
            {
                AppSettings.AddOrUpdateValue(IsLoggedInKey, value);
            }
        }

        public static ExternalLoginProvider ExternalLoginProvider
        {
            get
            {
                // The enum is kept as its int value; with nothing stored it reads as the member
                // whose value is 0.
                return (ExternalLoginProvider)AppSettings.GetValueOrDefault(ExternalLoginProviderKey, 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(ExternalLoginProviderKey, (int)value);
            }
        }

        /// <summary>
        /// Set to null by the Account setter when the account is cleared.
        /// </summary>
        public static string ExternalLoginToken
        {
            get
            {
                return AppSettings.GetValueOrDefault(ExternalLoginTokenKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(ExternalLoginTokenKey, value);
            }
        }

        /// <summary>
        /// A missing key yields a new empty collection. Each read parses a fresh copy, so items
        /// added to the returned collection persist only after it is assigned back.
        /// </summary>
        public static Collection<BeaconRegionContent> ActiveBeaconRegions
        {
            get
            {
                string beaconRegionsString = AppSettings.GetValueOrDefault(ActiveBeaconRegionsKey, null);

                if (string.IsNullOrEmpty(beaconRegionsString))
                {
                    return new Collection<BeaconRegionContent>();
                }
                else
                {
                    return JsonConvert.DeserializeObject<Collection<BeaconRegionContent>>(beaconRegionsString);
                }
            }
            // Assigning null stores the JSON literal null, which reads back as null rather than as
            // an empty collection.
            set
            {
                string beaconRegionsString = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(ActiveBeaconRegionsKey, beaconRegionsString);
            }
        }

        /// <summary>
        /// Same storage rules as ActiveBeaconRegions: an empty collection when missing, a fresh
        /// copy per read, and changes saved only by assignment.
        /// </summary>
        public static Collection<BeaconContent> ActiveBeacons
        {
            get
            {
                string beaconsString = AppSettings.GetValueOrDefault(ActiveBeaconsKey, null);

                if (string.IsNullOrEmpty(beaconsString))
                {
                    return new Collection<BeaconContent>();
                }
                else
                {
                    return JsonConvert.DeserializeObject<Collection<BeaconContent>>(beaconsString);
                }
            }
            set
            {
                string beaconsString = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(ActiveBeaconsKey, beaconsString);
            }
        }

        public static Language CurrentLanguage
        {
            get
            {
                // Reads as the Language member with value 0 until a language is stored.
                return (Language)AppSettings.GetValueOrDefault(CurrentLanguageKey, 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(CurrentLanguageKey, (int)value);
            }
        }

        public static bool NotificationActive
        {
            get
            {
                // Defaults to true when never set.
                return AppSettings.GetValueOrDefault(NotificationActiveKey, true);
            }
            set
            {
                AppSettings.AddOrUpdateValue(NotificationActiveKey, value);
            }
        }

        /// <summary>
        /// A non-empty value in the stored account's preferences takes precedence over the local
        /// key. The setter writes only the local key, so while the account holds a non-empty value,
        /// an assignment here does not change what is read back.
        /// </summary>
        public static string NotificationCategories
        {
            get
            {
                // Account parses the stored JSON on each access, here up to twice per read.
                if (!string.IsNullOrEmpty(Account?.Preferences?.NotificationCategories))
                {
                    return Account.Preferences.NotificationCategories;
                }
                return AppSettings.GetValueOrDefault(NotificationCategoriesKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(NotificationCategoriesKey, value);
            }
        }

        public static string NotificationPushToken
        {
            get
            {
                return AppSettings.GetValueOrDefault(NotificationPushTokenKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(NotificationPushTokenKey, value);
            }
        }

        public static string NotificationPushVersion
        {
            get
            {
                return AppSettings.GetValueOrDefault(NotificationPushVersionKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(NotificationPushVersionKey, value);
            }
        }

        public static string NotificationEmails
        {
            get
            {
                // Same precedence as NotificationCategories, but an empty string rather than null
                // is returned when neither source has a value.
                if (!string.IsNullOrEmpty(Account?.Preferences?.NotificationEmails))
                {
                    return Account.Preferences.NotificationEmails;
                }
                return AppSettings.GetValueOrDefault(NotificationEmailsKey, string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(NotificationEmailsKey, value);
            }
        }

        public static string NotificationSms
        {
            get
            {
                // Account preference first, then the local key, with the empty string as default,
                // as for NotificationEmails.
                if (!string.IsNullOrEmpty(Account?.Preferences?.NotificationSms))
                {
                    return Account.Preferences.NotificationSms;
                }
                return AppSettings.GetValueOrDefault(NotificationSmsKey, string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(NotificationSmsKey, value);
            }
        }

        /// <summary>
        /// Created lazily: the first read with nothing stored generates a GUID string and saves it
        /// through the setter, so later reads return the same id until it is overwritten.
        /// </summary>
        public static string PhoneId
        {
            get
            {
                var result = AppSettings.GetValueOrDefault(PhoneIdKey, null);
                if (string.IsNullOrEmpty(result))
                {
                    result = Guid.NewGuid().ToString();
                    PhoneId = result;
                }
                return result;
            }
            set
            {
                AppSettings.AddOrUpdateValue(PhoneIdKey, value);
            }
        }

        public static string DataContentVersion
        {
            get
            {
                return AppSettings.GetValueOrDefault(DataContentVersionKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DataContentVersionKey, value);
            }
        }

        public static int DemoApplicationId
        {
            get
            {
                return AppSettings.GetValueOrDefault(DemoApplicationIdKey, 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DemoApplicationIdKey, value);
            }
        }

        public static string DemoApplicationVersion
        {
            get
            {
                // Empty string, not null, when unset.
                return AppSettings.GetValueOrDefault(DemoApplicationVersionKey, String.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DemoApplicationVersionKey, value);
            }
        }

        public static string DemoUserName
        {
            get
            {
                return AppSettings.GetValueOrDefault(DemoUserNameKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DemoUserNameKey, value);
            }
        }

        public static string DemoUserPassword
        {
            get
            {
                return AppSettings.GetValueOrDefault(DemoUserPasswordKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DemoUserPasswordKey, value);
            }
        }

        public static bool IsDemo
        {
            get
            {
                return AppSettings.GetValueOrDefault(IsDemoKey, false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(IsDemoKey, value);
            }
        }

        public static bool IsAccountApp
        {
            get
            {
                return AppSettings.GetValueOrDefault(IsAccountAppKey, false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(IsAccountAppKey, value);
            }
        }

        public static int CurrentDemoApplication
        {
            get
            {
                // Reads 75 when nothing is stored.
                return AppSettings.GetValueOrDefault(CurrentDemoApplicationKey, 75);
            }
            set
            {
                AppSettings.AddOrUpdateValue(CurrentDemoApplicationKey, value);
            }
        }

        public static string LastNotificationMessage
        {
            get
            {
                return AppSettings.GetValueOrDefault(LastNotificationMessageKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(LastNotificationMessageKey, value);
            }
        }

        public static DateTime LastDataContentHashCheck
        {
            get
            {
                // Returns DateTime.MinValue until a check time has been stored.
                return AppSettings.GetValueOrDefault(LastDataContentHashCheckKey, default(DateTime));
            }
            set
            {
                AppSettings.AddOrUpdateValue(LastDataContentHashCheckKey, value);
            }
        }

        /// <summary>
        /// Kept as one opaque string; its format is up to the callers.
        /// </summary>
        public static string Favorites
        {
            get
            {
                return AppSettings.GetValueOrDefault(FavoritesKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(FavoritesKey, value);
            }
        }

        public static int AppVersionLaunchCount
        {
            get
            {
                // Reads 0 until a count is stored.
                return AppSettings.GetValueOrDefault(AppVersionLaunchCountKey, 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(AppVersionLaunchCountKey, value);
            }
        }

        public static string AppVersion
        {
            get
            {
                return AppSettings.GetValueOrDefault(AppVersionKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(AppVersionKey, value);
            }
        }

        public static bool FirstBluetoothAlwaysRequest
        {
            get
            {
                // Defaults to true, so any read before the first write sees true.
                return AppSettings.GetValueOrDefault(FirstBluetoothAlwaysRequestKey, true);
            }
            set
            {
                AppSettings.AddOrUpdateValue(FirstBluetoothAlwaysRequestKey, value);
            }
        }

        public static double DeviceMotionRotationValue
        {
            get
            {
                // Returns -1 until a value is stored.
                return AppSettings.GetValueOrDefault(DeviceMotionRotationValueKey, -1d);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DeviceMotionRotationValueKey, value);
            }
        }

        public static int LastAdvertisementImageIndex
        {
            get
            {
                return AppSettings.GetValueOrDefault(LastAdvertisementImageIndexKey, 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(LastAdvertisementImageIndexKey, value);
            }
        }

        public static string QuizCorrectAnswers
        {
            get
            {
                return AppSettings.GetValueOrDefault(QuizCorrectAnswersKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(QuizCorrectAnswersKey, value);
            }
        }

        public static string QuizWrongAnswers
        {
            get
            {
                return AppSettings.GetValueOrDefault(QuizWrongAnswersKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(QuizWrongAnswersKey, value);
            }
        }

        public static string QuizNextMapPositions
        {
            get
            {
                return AppSettings.GetValueOrDefault(QuizNextMapPositionsKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(QuizNextMapPositionsKey, value);
            }
        }

        public static bool AlwaysOnlineForceDisabled
        {
            get
            {
                // False until set.
                return AppSettings.GetValueOrDefault(AlwaysOnlineForceDisabledKey, false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(AlwaysOnlineForceDisabledKey, value);
            }
        }

        /// <summary>
        /// Main queue: '|'-separated "identifier#kind#language" entries in insertion order. It is
        /// private, so it changes only through the methods in this class.
        /// </summary>
        private static string PendingCalls
        {
            get
            {
                return AppSettings.GetValueOrDefault(PendingCallsKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(PendingCallsKey, value);
            }
        }

        /// <summary>
        /// Queue filled while logged out, in the same format, and drained into PendingCalls by
        /// TransferPendingCallsBeforeLogged.
        /// </summary>
        private static string PendingCallsBeforeLogged
        {
            get
            {
                return AppSettings.GetValueOrDefault(PendingCallsBeforeLoggedKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(PendingCallsBeforeLoggedKey, value);
            }
        }

        /// <summary>
        /// Returns the head of the main queue with its content parsed into the type
        /// PendingCallObjectType gives for its kind. It returns null when the queue is empty or the
        /// head has no stored content. Reading does not dequeue: the same call comes back until
        /// RemovePendingCall removes it, and a head without content keeps later entries from being
        /// reached. Example: with "a#2#1|b#2#1" it returns the call for a.
        /// </summary>
        public static PendingCall PendingCallToProcess
        {
            get
            {
                string pendingCallsString = PendingCalls;
                if (!string.IsNullOrEmpty(pendingCallsString))
                {
                    // Only the first non-empty entry is taken; RemoveEmptyEntries skips a stray
                    // leading or doubled '|' left by RemovePendingCall.
                    var pendingCallsEnumerator = new List<string>(pendingCallsString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)).GetEnumerator();
                    string pendingCall = pendingCallsEnumerator.MoveNext() ? pendingCallsEnumerator.Current : string.Empty;
                    if (!string.IsNullOrEmpty(pendingCall))
                    {
                        string[] pendingCallArguments = pendingCall.Split(new char[] { '#' });
                        // As in the transfer, an entry with fewer than three parts or a
                        // non-integer kind or language makes this throw.
                        PendingCall pendingCallToProcess = new PendingCall() { Identifier = pendingCallArguments[0], CallKind = (CallKind)int.Parse(pendingCallArguments[1]), Language = (Language)int.Parse(pendingCallArguments[2]) };
                        // The extra format argument is ignored because the key has only {0}.
                        string pendingCallContent = AppSettings.GetValueOrDefault(string.Format(PendingCallContentKey, pendingCallArguments[0], string.Empty), null);
                        if (!string.IsNullOrEmpty(pendingCallContent))
                        {
                            object callContent = JsonConvert.DeserializeObject(pendingCallContent, PendingCallObjectType(pendingCallToProcess.CallKind));
                            pendingCallToProcess.CallContent = callContent;

                            return pendingCallToProcess;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Appends "identifier#kind#language" with the enums as ints, e.g. identifier x, kind 2 and
        /// language 1 give "x#2#1", and stores the content as JSON under the identifier's key. The
        /// identifier must not contain '|' or '#', or reading would split the entry differently.
        /// Reusing an identifier adds a second entry but overwrites the one shared content key.
        /// </summary>
        public static void AddPendingCall(string identifier, CallKind callKind, Language language, object callContent)
        {
            string pendingCall = identifier + "#" + ((int)callKind) + "#" + ((int)language);
            string pendingCallsString = PendingCalls;
            if (!string.IsNullOrEmpty(pendingCallsString))
            {
                pendingCallsString += "|";
            }
            pendingCallsString += pendingCall;
            PendingCalls = pendingCallsString;

            string contentString = JsonConvert.SerializeObject(callContent, PendingCallObjectType(callKind), new JsonSerializerSettings());
            AppSettings.AddOrUpdateValue(string.Format(PendingCallContentKey, identifier), contentString);
        }

        /// <summary>
        /// Same entry format and content serialization as AddPendingCall, but into the before-login
        /// queue and its content keys, which the Account setter moves over once an account is
        /// assigned.
        /// </summary>
        public static void AddPendingCallBeforeLogged(string identifier, CallKind callKind, Language language, object callContent)
        {
            string pendingCall = identifier + "#" + ((int)callKind) + "#" + ((int)language);
            string pendingCallsBeforeLoggedString = PendingCallsBeforeLogged;
            if (!string.IsNullOrEmpty(pendingCallsBeforeLoggedString))
            {
                pendingCallsBeforeLoggedString += "|";
            }
            pendingCallsBeforeLoggedString += pendingCall;
            PendingCallsBeforeLogged = pendingCallsBeforeLoggedString;

            string contentString = JsonConvert.SerializeObject(callContent, PendingCallObjectType(callKind), new JsonSerializerSettings());
            AppSettings.AddOrUpdateValue(string.Format(PendingCallContentBeforeLoggedKey, identifier), contentString);
        }

        /// <summary>
        /// Removes the first entry whose identifier matches. The identifier's content key is
        /// deleted even when no entry was found.
        /// </summary>
        public static void RemovePendingCall(string identifier)
        {
            string pendingCallsString = PendingCalls;
            if (!string.IsNullOrEmpty(pendingCallsString))
            {
                // Matching is on the whole identifier up to the '#' delimiter; the first entry
                // that matches is removed.
                string pendingCallToRemove = new List<string>(pendingCallsString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                    .Find((string pendingCall) => { return pendingCall.StartsWith(identifier + "#", StringComparison.Ordinal); });

                if (pendingCallToRemove != null)
                {
                    // Replace can leave a doubled '|' in the middle, which is collapsed next, or a
                    // leading or trailing '|', which the RemoveEmptyEntries splits ignore.
                    // Example: removing a from "a#2#1|b#2#1" leaves "|b#2#1".
                    pendingCallsString = pendingCallsString.Replace(pendingCallToRemove, string.Empty);
                    pendingCallsString = pendingCallsString.Replace("||", "|");
                    PendingCalls = pendingCallsString;
                }
            }

            AppSettings.Remove(string.Format(PendingCallContentKey, identifier));
        }

        /// <summary>
        /// Gives the type used to serialize and parse a call's content: only SendForm has its own
        /// type, and every other kind maps to typeof(void).
        /// </summary>
        private static Type PendingCallObjectType(CallKind callKind)
        {
            switch (callKind)
            {
                case CallKind.SendForm:
                    return typeof(SendFormRequest);
                default:
                    return typeof(void);
            }
        }

        public static string TimeClockParams
        {
            get
            {
                return AppSettings.GetValueOrDefault(TimeClockParamsKey, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue(TimeClockParamsKey, value);
            }
        }

        /// <summary>
        /// Stored as a plain int; reads 0 until set.
        /// </summary>
        public static int TimeClockRotation
        {
            get
            {
                return AppSettings.GetValueOrDefault(TimeClockRotationKey, 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(TimeClockRotationKey, value);
            }
        }
    }
}
