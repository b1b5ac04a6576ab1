/*
 * Registers the device with a remote push-notification service and asks that service to send
 * notifications, by building query-string GET requests against a base address read from an
 * environment variable. Initialize must run first: it waits for LogicState.CurrentDataContent,
 * then copies the application id, device id, account email and phone, platform code and language
 * into fields that Register and CreateMobileAppNotification read. Both calls return an empty
 * CallBase when the service answers with the JSON string ok. They return null when skipped or
 * answered otherwise, and a CallBase carrying error code -1 when anything throws. TestNotification
 * reuses CreateMobileAppNotification, filtered to this device.
 */
using System;
using System.Net.Http.Json;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Messaging;
using MobileApp.PlatformsHooks;
using MobileApp.Translations;
using MobileApp.Ui.Containers;
using MobileApp.Ui.Helpers;
using Application = Microsoft.Maui.Controls.Application;

namespace MobileApp.Logic.Services;
public class PushApiClient : IDisposable
{
    /// <summary>
    /// Recomputed on every access, so logging and disposal see the environment variable as it is at
    /// that moment; the fallback keeps the result non-empty, and it always ends in /api/Push/.
    /// </summary>
    private static string PushApiBaseUrl => (Environment.GetEnvironmentVariable("TELMERIX_PUSH_ROOT") ?? "https://pushapi.example") + "/api/Push/";
    /// <summary>
    /// Custom format without leading zeros: day 5, month 3, hour 9, minute 7 come out as
    /// 5.3.&lt;year&gt; 9:7, with the colon replaced by the current culture's time separator.
    /// </summary>
    private const string DateFormat = "d.M.yyyy H:m";
    private const string SecretKey = "YOUR_SECRET_KEY";
    private const string SecretEncryptionKey = "YOUR_ENCRYPTION_KEY";
    internal const string PushVersion = "1";
    /// <summary>
    /// Set to null by Dispose; later calls then fail on client! inside their try blocks and come
    /// back as error -1.
    /// </summary>
    private System.Net.Http.HttpClient? client;
    /// <summary>
    /// Stays 0 until Initialize runs, and both requests return null while it is 0 or negative.
    /// </summary>
    private int iTheatreApplicationId;
    private string? language;

    private string deviceId;
    private string userId;
    private string? phoneNumber;

    private int deviceType;
    private bool isDisposed;

    public PushApiClient()
    {
        if (string.IsNullOrEmpty(PushApiBaseUrl)) throw new Exception(GlobalResources.Exception_ApiNotDefined);
        client = LogicHelper.DefaultHttpClient(PushApiBaseUrl);
    }

    public async Task Initialize()
    {
        while (LogicState.CurrentDataContent == null) await Task.Delay(100);
        iTheatreApplicationId = MigrateApplicationId(LogicState.CurrentDataContent.MilaTixApplicationId);

        var languages = new Languages();
        deviceId = Settings.PhoneId;
        userId = Settings.Account?.Email;
        phoneNumber = Settings.Account?.Phone;
        deviceType = UiHelper.DeviceOnPlatform(1, 2);
        // Falls back to French when the saved language is not a key of Languages.AllLanguages.
        var languageIsSupported = languages.AllLanguages.ContainsKey(Settings.CurrentLanguage);
        language = languageIsSupported ? Settings.CurrentLanguage.GetApiParameter() : Language.French.GetApiParameter();
    }

    private static class PushApiEndpoint
    {
        public static string CreateMobileAppNotification => "CreateMobileAppNotification";
        public static string Register => "RegisterV4";
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Keeps repeated Dispose calls from handing the client back more than once.
        if (isDisposed) return;
        if (client != null)
        {
            LogicHelper.DisposeDefaultHttpClient(client, PushApiBaseUrl);
            client = null;
        }

        isDisposed = true;
    }

    public static string AddSecretKey(string text)
    {
        return SecretKey + text;
    }

    public static string SymmetricalKey()
    {
        return SecretEncryptionKey;
    }

    /// <summary>
    /// Returns the id as given.
    /// </summary>
    internal static int MigrateApplicationId(int id)
    {
        return id;
    }

    public async Task<CallBase?> Register(string? deviceToken = null, string? deviceName = null, string? options = null,
        string? optionsEmail = null, string? optionsSms = null)
    {
        try
        {
            DependencyService.Get<IDeviceHook>().LogInfo("PushApiClient:Register");
            // Returns null without calling the service when Initialize has not run or gave no
            // usable id.
            if (iTheatreApplicationId <= 0)
                return null;

            var url =
                $"{PushApiEndpoint.Register}?iddevice={(string.IsNullOrEmpty(deviceId) ? string.Empty : deviceId)}" +
                $"&userid={(string.IsNullOrEmpty(userId) ? string.Empty : System.Net.WebUtility.UrlEncode(userId))}" +
                $"&idphoneapp={iTheatreApplicationId}" +
                $"&devicetype={deviceType}" +
                $"&name={(string.IsNullOrEmpty(deviceName) ? DependencyService.Get<IDeviceHook>().DeviceNameForPushRegistration() : deviceName)}" +
                $"&devicetoken={(string.IsNullOrEmpty(deviceToken) ? string.Empty : deviceToken)}" +
                $"&language={language}";
            // For the three option parameters, null leaves the parameter out, while an empty
            // string sends all; options "" gives &optionspush=all and options "news" gives
            // &optionspush=news.
            if (options != null) url += "&optionspush=" + (string.IsNullOrEmpty(options) ? "all" : options);
            if (optionsSms != null) url += "&optionssms=" + (string.IsNullOrEmpty(optionsSms) ? "all" : optionsSms);
            if (optionsEmail != null)
                url += "&optionsemail=" + (string.IsNullOrEmpty(optionsEmail) ? "all" : optionsEmail);
            // The phone number is sent only when the account has one, and it is URL-encoded like
            // the user id.
            if (phoneNumber != null)
                url += "&phonenumber=" +
                       (string.IsNullOrEmpty(phoneNumber) ? string.Empty : System.Net.WebUtility.UrlEncode(phoneNumber));
            url += $"&pushVersion={PushVersion}";
            Logger.LogDebug($"Call {PushApiBaseUrl}{url}");
            var content = await client!.GetStringAsync(url);
            Logger.LogDebug($"Call DONE {PushApiEndpoint.Register} -> {content}");
            DependencyService.Get<IDeviceHook>().LogInfo("PushApiClient:Register->GetStringAsync " + content);
            // Success needs the body to be exactly the quoted string ok, in any letter case; any
            // other reply, including an empty one, yields null.
            if (!string.IsNullOrEmpty(content) && content.ToLower() == "\"ok\"") return new CallBase();

            return null;
        }
        catch (Exception e)
        {
            // Network and HTTP errors from GetStringAsync end up here as a single error with code
            // -1 and the exception message.
            return new CallBase { Errors = { new CallErrorContainer { ErrorCode = -1, ErrorMessage = e.Message } } };
        }
    }

    public async Task<CallBase?> CreateMobileAppNotification(string? notification, int? linkedItemId = null,
        DateTime? scheduledDate = null, string? langFilter = null, string? optionFilter = null,
        string? deviceIdFilter = null, string? deviceTypeFilter = null)
    {
        try
        {
            // An empty or null notification is never sent.
            if (iTheatreApplicationId <= 0 || string.IsNullOrEmpty(notification)) return null;

            var newsInBase64 = TelmerixHelper.Base64Encode(notification);
            // The key sent with the request is a hash of the secret prefix followed by the Base64
            // content, so the key changes whenever the content does.
            var hashKey = TelmerixHelper.BuildMd5Hash(SecretKey + newsInBase64);
            var url =
                $"{PushApiEndpoint.CreateMobileAppNotification}?phoneappid={iTheatreApplicationId}" +
                $"&contentbase64={(string.IsNullOrEmpty(newsInBase64) ? string.Empty : System.Net.WebUtility.UrlEncode(newsInBase64))}" +
                $"&key={(string.IsNullOrEmpty(hashKey) ? string.Empty : hashKey)}" +
                $"&newsid={(linkedItemId is null or <= 0 ? string.Empty : linkedItemId.Value.ToString())}" +
                $"&scheduleddate={(!scheduledDate.HasValue ? string.Empty : scheduledDate.Value.ToString(DateFormat))}" +
                $"&langfilter={(string.IsNullOrEmpty(langFilter) ? string.Empty : langFilter)}" +
                $"&optionfilter={(string.IsNullOrEmpty(optionFilter) ? string.Empty : optionFilter)}" +
                $"&deviceidfilter={(string.IsNullOrEmpty(deviceIdFilter) ? string.Empty : deviceIdFilter)}" +
                $"&devicetypefilter={(string.IsNullOrEmpty(deviceTypeFilter) ? string.Empty : deviceTypeFilter)}";
            Logger.LogDebug($"Call {PushApiBaseUrl}{url}");
            var content = await client!.GetStringAsync(url);
            Logger.LogDebug($"Call DONE {PushApiEndpoint.CreateMobileAppNotification} -> {content}");
            if (!string.IsNullOrEmpty(content) && content.ToLower() == "\"ok\"") return new CallBase();

            return null;
        }
        catch (Exception e)
        {
            return new CallBase { Errors = { new CallErrorContainer { ErrorCode = -1, ErrorMessage = e.Message } } };
        }
    }

    public async Task<CallBase?> TestNotification()
    {
        // Wraps the device type in semicolons, so device type 2 becomes ;2;, and passes this
        // device's id as the device filter.
        return await CreateMobileAppNotification(GlobalResources.Test_NotificationContent, deviceIdFilter: deviceId, deviceTypeFilter: $";{deviceType};");
    }
}
