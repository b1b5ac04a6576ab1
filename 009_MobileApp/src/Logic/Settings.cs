/*
 * Persists app state as typed static properties over MAUI Preferences, with each property reading
 * and writing its own key. Account is stored as JSON, and assigning it also updates IsLoggedIn.
 * Signing in moves calls queued before login into the main queue. Both call queues are
 * '|'-separated strings of "identifier#kind#language" entries. Each call's JSON content is kept
 * under a separate key built from its identifier. AddPendingCall appends to the queue,
 * PendingCallToProcess reads the head, and RemovePendingCall drops an entry together with its
 * content.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic.Services;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace MobileApp.Logic;

public static class Settings
{
    private static readonly string SettingsDefault = string.Empty;
    private const string SettingsKey = "settings_key";
    private const string AccountKey = "account_key";
    private const string IsLoggedInKey = "is_logged_in_key";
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
    /// Formatted with the call identifier, so each queued call has its own content key; for
    /// example, identifier "42" gives "PendingCallContent_42".
    /// </summary>
    private const string PendingCallContentKey = "PendingCallContent_{0}";
    private const string PendingCallsBeforeLoggedKey = "PendingCallsBeforeLogged";
    private const string PendingCallContentBeforeLoggedKey = "PendingCallContentBeforeLogged_{0}";
    private const string LastAdvertisementImageIndexKey = "LastAdvertisementImageIndex";
    private const string QuizCorrectAnswersKey = "QuizCorrectAnswers";
    private const string QuizWrongAnswersKey = "QuizWrongAnswers";
    private const string QuizNextMapPositionsKey = "QuizNextMapPositions";
    private const string AlwaysOnlineForceDisabledKey = "AlwaysOnlineForceDisabled";
    private const string SentryDsnKey = "SentryDsn";
    private const string InitialPageLastLoadingErrorKey = "InitialPageLastLoadingError";

    public static string? GeneralSettings
    {
        get => Preferences.Get(SettingsKey, SettingsDefault);
        set => Preferences.Set(SettingsKey, value);
    }

    /// <summary>
    /// Deserialized from JSON on every read, so callers get a new object each time and must assign
    /// it back to persist changes.
    /// </summary>
    public static Account? Account
    {
        get
        {
            var accountString = Preferences.Get(AccountKey, null);
            if (string.IsNullOrEmpty(accountString))
                return null;

            var account = JsonConvert.DeserializeObject<Account>(accountString);
            // A missing Preferences object is filled with an empty one, so Account.Preferences is
            // non-null whenever an account is returned.
            if (account is not null && account.Preferences is null)
                account.Preferences = new AccountPreferences();
            return account;
        }
        set
        {
            // A null account is stored as the JSON text "null", which the getter deserializes back
            // to null.
            Preferences.Set(AccountKey, JsonConvert.SerializeObject(value));
            if (value is null)
                IsLoggedIn = false;
            else
            {
                IsLoggedIn = true;
                // Every non-null assignment moves the pre-login queue, so a later re-assignment
                // finds it already empty.
                TransferPendingCallsBeforeLogged();
            }
        }
    }

    /// <summary>
    /// Moves each entry of the pre-login queue into PendingCalls and renames its content key to the
    /// logged-in form. An entry is moved only if its content exists. The whole pre-login list is
    /// cleared at the end, so entries without content are dropped.
    /// </summary>
    private static void TransferPendingCallsBeforeLogged()
    {
        if (!string.IsNullOrEmpty(PendingCallsBeforeLogged))
        {
            // RemoveEmptyEntries skips the blanks left by leading, trailing or doubled '|'
            // separators.
            var pendingCalls = new List<string>(PendingCallsBeforeLogged.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (var pendingCall in pendingCalls)
            {
                if (!string.IsNullOrEmpty(pendingCall))
                {
                    var dataCall = pendingCall.Split('#');
                    // dataCall[0] is the identifier part of "identifier#kind#language".
                    var callContent = Preferences.Get(string.Format(PendingCallContentBeforeLoggedKey, dataCall[0]), null);
                    if (!string.IsNullOrEmpty(callContent))
                    {
                        // PendingCalls is read again on every pass, so each moved entry is
                        // appended after the ones moved before it.
                        var pendingCallsString = PendingCalls;
                        if (!string.IsNullOrEmpty(pendingCallsString))
                            pendingCallsString += "|";
                        pendingCallsString += pendingCall;
                        PendingCalls = pendingCallsString;

                        // Content is written under the logged-in key before the pre-login key is
                        // removed.
                        Preferences.Set(string.Format(PendingCallContentKey, dataCall[0]), callContent);
                        Preferences.Remove(string.Format(PendingCallContentBeforeLoggedKey, dataCall[0]));
                    }
                }
            }

            PendingCallsBeforeLogged = null;
        }
    }

    public static bool IsLoggedIn
    {
        get => Preferences.Get(IsLoggedInKey, false);
        private set => Preferences.Set(IsLoggedInKey, value);
    }

    public static Language CurrentLanguage
    {
        // Stored as the enum's integer; with no saved value, 0 is cast to Language.
        get => (Language)Preferences.Get(CurrentLanguageKey, 0);
        set => Preferences.Set(CurrentLanguageKey, (int)value);
    }

    public static bool NotificationActive
    {
        get => Preferences.Get(NotificationActiveKey, true);
        set => Preferences.Set(NotificationActiveKey, value);
    }

    public static string? NotificationCategories
    {
        get
        {
            // A non-empty value in the account's preferences takes precedence over the local key.
            // The setter writes only the local key, so a new value shows only when the account
            // value is empty or absent.
            if (!string.IsNullOrEmpty(Account?.Preferences?.NotificationCategories))
                return Account.Preferences?.NotificationCategories;
            return Preferences.Get(NotificationCategoriesKey, null);
        }
        set => Preferences.Set(NotificationCategoriesKey, value);
    }

    public static string? NotificationPushToken
    {
        get => Preferences.Get(NotificationPushTokenKey, null);
        set => Preferences.Set(NotificationPushTokenKey, value);
    }

    public static string? NotificationPushVersion
    {
        get => Preferences.Get(NotificationPushVersionKey, null);
        set => Preferences.Set(NotificationPushVersionKey, value);
    }

    public static string NotificationEmails
    {
        get
        {
            if (!string.IsNullOrEmpty(Account?.Preferences?.NotificationEmails))
                return Account.Preferences?.NotificationEmails;
            return Preferences.Get(NotificationEmailsKey, string.Empty);
        }
        set => Preferences.Set(NotificationEmailsKey, value);
    }

    public static string NotificationSms
    {
        get
        {
            if (!string.IsNullOrEmpty(Account?.Preferences?.NotificationSms))
                return Account.Preferences?.NotificationSms;
            return Preferences.Get(NotificationSmsKey, string.Empty);
        }
        set => Preferences.Set(NotificationSmsKey, value);
    }

    public static string PhoneId
    {
        get
        {
            var phoneId = Preferences.Get(PhoneIdKey, null);
            // Generated as a new GUID on first read and saved, so later reads return the same
            // value until it is overwritten.
            if (string.IsNullOrEmpty(phoneId))
            {
                phoneId = Guid.NewGuid().ToString();
                PhoneId = phoneId;
            }
            return phoneId;
        }
        set => Preferences.Set(PhoneIdKey, value);
    }

    public static string DataContentVersion
    {
        get => Preferences.Get(DataContentVersionKey, null);
        set => Preferences.Set(DataContentVersionKey, value);
    }

    public static int DemoApplicationId
    {
        get => Preferences.Get(DemoApplicationIdKey, 0);
        set => Preferences.Set(DemoApplicationIdKey, value);
    }

    public static string? DemoApplicationVersion
    {
        get => Preferences.Get(DemoApplicationVersionKey, string.Empty);
        set => Preferences.Set(DemoApplicationVersionKey, value);
    }

    public static string DemoUserName
    {
        get => Preferences.Get(DemoUserNameKey, null);
        set => Preferences.Set(DemoUserNameKey, value);
    }

    public static string DemoUserPassword
    {
        get => Preferences.Get(DemoUserPasswordKey, null);
        set => Preferences.Set(DemoUserPasswordKey, value);
    }

    public static bool IsDemo
    {
        get => Preferences.Get(IsDemoKey, false);
        set => Preferences.Set(IsDemoKey, value);
    }

    public static bool IsAccountApp
    {
        get => Preferences.Get(IsAccountAppKey, false);
        set => Preferences.Set(IsAccountAppKey, value);
    }

    public static int CurrentDemoApplication
    {
        get => Preferences.Get(CurrentDemoApplicationKey, 23);
        set => Preferences.Set(CurrentDemoApplicationKey, value);
    }

    public static string? LastNotificationMessage
    {
        get => Preferences.Get(LastNotificationMessageKey, null);
        set => Preferences.Set(LastNotificationMessageKey, value);
    }

    public static DateTime LastDataContentHashCheck
    {
        // Defaults to DateTime.MinValue when never set.
        get => Preferences.Get(LastDataContentHashCheckKey, (new DateTime()));
        set => Preferences.Set(LastDataContentHashCheckKey, value);
    }

    public static string? Favorites
    {
        get => Preferences.Get(FavoritesKey, null);
        set => Preferences.Set(FavoritesKey, value);
    }

    public static int AppVersionLaunchCount
    {
        get => Preferences.Get(AppVersionLaunchCountKey, 0);
        set => Preferences.Set(AppVersionLaunchCountKey, value);
    }

    public static string? AppVersion
    {
        get => Preferences.Get(AppVersionKey, null);
        set => Preferences.Set(AppVersionKey, value);
    }

    public static int LastAdvertisementImageIndex
    {
        get => Preferences.Get(LastAdvertisementImageIndexKey, 0);
        set => Preferences.Set(LastAdvertisementImageIndexKey, value);
    }

    public static string? QuizCorrectAnswers
    {
        get => Preferences.Get(QuizCorrectAnswersKey, null);
        set => Preferences.Set(QuizCorrectAnswersKey, value);
    }

    public static string? QuizWrongAnswers
    {
        get => Preferences.Get(QuizWrongAnswersKey, null);
        set => Preferences.Set(QuizWrongAnswersKey, value);
    }

    public static string? QuizNextMapPositions
    {
        get => Preferences.Get(QuizNextMapPositionsKey, null);
        set => Preferences.Set(QuizNextMapPositionsKey, value);
    }

    public static bool AlwaysOnlineForceDisabled
    {
        get => Preferences.Get(AlwaysOnlineForceDisabledKey, false);
        set => Preferences.Set(AlwaysOnlineForceDisabledKey, value);
    }

    public static string? InitialPageLastLoadingError
    {
        get => Preferences.Get(InitialPageLastLoadingErrorKey, null);
        set => Preferences.Set(InitialPageLastLoadingErrorKey, value);
    }

    /// <summary>
    /// Queue of entries "identifier#kind#language" joined by '|', for example "a#1#0|b#1#0".
    /// </summary>
    private static string? PendingCalls
    {
        get => Preferences.Get(PendingCallsKey, null);
        set => Preferences.Set(PendingCallsKey, value);
    }

    private static string? PendingCallsBeforeLogged
    {
        get => Preferences.Get(PendingCallsBeforeLoggedKey, null);
        set => Preferences.Set(PendingCallsBeforeLoggedKey, value);
    }

    /// <summary>
    /// Builds a PendingCall from the first queue entry and its stored JSON content without removing
    /// it. Callers must call RemovePendingCall to move to the next entry.
    /// </summary>
    public static PendingCall? PendingCallToProcess
    {
        get
        {
            var pendingCallsString = PendingCalls;
            if (!string.IsNullOrEmpty(pendingCallsString))
            {
                var pendingCalls = new List<string>(pendingCallsString.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                var pendingCall = pendingCalls?.FirstOrDefault() ?? string.Empty;
                if (!string.IsNullOrEmpty(pendingCall))
                {
                    var dataCall = pendingCall.Split('#');
                    // The kind and language parts are parsed with int.Parse from the numeric form
                    // written by AddPendingCall.
                    PendingCall call = new PendingCall() { Identifier = dataCall[0], CallKind = (CallKind)int.Parse(dataCall[1]), Language = (Language)int.Parse(dataCall[2]) };

                    var callContentJson = Preferences.Get(string.Format(PendingCallContentKey, dataCall[0]), null);
                    // If the first entry has no stored content, null is returned without looking
                    // at later entries.
                    if (!string.IsNullOrEmpty(callContentJson))
                    {
                        // The content type comes from PendingCallObjectType, the same mapping used
                        // when serializing.
                        var serialized = JsonConvert.DeserializeObject(callContentJson, PendingCallObjectType(call.CallKind));
                        call.CallContent = serialized;
                        return call;
                    }
                }
            }
            return null;
        }
    }

    public static void AddPendingCall(string identifier, CallKind callKind, Language language, object callContent)
    {
        // For example, identifier "42" with kind value 1 and language value 0 gives "42#1#0". The
        // identifier must not contain '#' or '|', or the queue cannot be split back.
        string pendingCall = identifier + "#" + ((int)callKind).ToString() + "#" + ((int)language).ToString();
        var pendingCallsString = PendingCalls;
        if (!string.IsNullOrEmpty(pendingCallsString))
            pendingCallsString += "|";
        // An entry is added even when its identifier is already queued, but the single content key
        // for that identifier is overwritten.
        pendingCallsString += pendingCall;

        PendingCalls = pendingCallsString;
        string callContentString = JsonConvert.SerializeObject(callContent, PendingCallObjectType(callKind), new JsonSerializerSettings());
        Preferences.Set(string.Format(PendingCallContentKey, identifier), callContentString);
    }

    /// <summary>
    /// Same format as AddPendingCall, but it writes to the pre-login queue and keys, which are
    /// transferred when Account is set.
    /// </summary>
    public static void AddPendingCallBeforeLogged(string identifier, CallKind callKind, Language language, object callContent)
    {
        string pendingCall = identifier + "#" + ((int)callKind).ToString() + "#" + ((int)language).ToString();
        var pendingCallsString = PendingCallsBeforeLogged;
        if (!string.IsNullOrEmpty(pendingCallsString))
            pendingCallsString += "|";
        pendingCallsString += pendingCall;

        PendingCallsBeforeLogged = pendingCallsString;
        string callContentString = JsonConvert.SerializeObject(callContent, PendingCallObjectType(callKind), new JsonSerializerSettings());
        Preferences.Set(string.Format(PendingCallContentBeforeLoggedKey, identifier), callContentString);
    }

    public static void RemovePendingCall(string identifier)
    {
        var pendingCallsString = PendingCalls;
        if (!string.IsNullOrEmpty(pendingCallsString))
        {
            var pendingCalls = new List<string>(pendingCallsString.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
            // Matches the whole identifier up to the '#' delimiter.
            var pendingCallToRemove = pendingCalls.Find(e => e.StartsWith(identifier + "#", StringComparison.Ordinal));
            if (pendingCallToRemove is not null)
            {
                // Removing "b#1#0" from "a#1#0|b#1#0|c#1#0" leaves "a#1#0||c#1#0", which the next
                // step turns into "a#1#0|c#1#0". A leading or trailing '|' may remain, and the
                // reader skips it.
                pendingCallsString = pendingCallsString.Replace(pendingCallToRemove, string.Empty);
                pendingCallsString = pendingCallsString.Replace("||", "|");
                PendingCalls = pendingCallsString;
            }
        }
        // The content key is removed even when no queue entry matched.
        Preferences.Remove(string.Format(PendingCallContentKey, identifier));
    }

    /// <summary>
    /// Supplies the declared type for both serializing and deserializing a call's content, so both
    /// sides use the same shape; SendForm maps to SendFormRequest.
    /// </summary>
    private static Type PendingCallObjectType(CallKind callKind)
    {
        if (callKind == CallKind.SendForm)
            return typeof(SendFormRequest);

        return typeof(void);
    }

    public static string? SentryDsn 
    {
        get => Preferences.Get(SentryDsnKey, null);
        set => Preferences.Set(SentryDsnKey, value);
    }
}
