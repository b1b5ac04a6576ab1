/*
 * Client for a push service that registers this device and queues notifications, e-mails and SMS.
 * Every call is a query-string GET on one HttpClient whose base address comes from an environment
 * variable, with a fallback host. Initialize must run first: it waits for
 * LogicState.CurrentDataContent, then caches the application id, API language, device id, account
 * e-mail and phone, and device type that every request reads. A call returns an empty CallBase
 * when the server answers "ok", and null when a precondition fails or the answer differs. When the
 * request throws, it returns a CallBase carrying the exception message as error -1. The Test
 * methods send one message of each kind aimed at this device.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Ui.Container;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Logic.Service
{
    public class PushApiClient : IDisposable
    {
        /// <summary>
        /// Re-evaluated on every access, and the fallback keeps it from being null. The trailing
        /// slash makes relative endpoint names resolve beneath the api path rather than replacing
        /// its last segment.
        /// </summary>
        private static string PushApiBaseUrl => (Environment.GetEnvironmentVariable("TELMERIX_PUSH_ROOT") ?? "https://push.example") + "/api/Push/";
        /// <summary>
        /// Day, month, hour and minute print without leading zeros, so 09:05 becomes 9:5. The ':'
        /// in a custom .NET date format is the current culture's time separator.
        /// </summary>
        private const string DateFormat = "d.M.yyyy H:m";
        /// <summary>
        /// Prepended to the Base64 content before MD5 hashing to build each send request's key.
        /// AddSecretKey applies the same prefix.
        /// </summary>
        private const string SecretKey = "YOUR_SECRET_KEY";
        private const string SecretEncryptionKey = "YOUR_ENCRYPTION_KEY";
        /// <summary>
        /// Sent as the pushVersion parameter on every registration, and internal so other code in
        /// the assembly can read it.
        /// </summary>
        internal const string PushVersion = "1";

        private HttpClient client;
        /// <summary>
        /// The fields below are filled only by Initialize. Until then the application id is 0, so
        /// every send method returns null without a request.
        /// </summary>
        private int iTheatreApplicationId;
        private string language;
        private string deviceId;
        private string userId;
        private string phoneNumber;
        private int deviceType;

        /// <summary>
        /// Endpoint names, resolved relative to the base address.
        /// </summary>
        private static class PushApiEndpoint
        {
            public static string CreateMobileAppEmail => "CreateMobileAppEmailV3";
            public static string CreateMobileAppNotification => "CreateMobileAppNotification";
            public static string CreateMobileAppSms => "CreateMobileAppSmsV3";
            public static string Register => "RegisterV4";
            public static string RegisterPhoneEmail => "RegisterPhoneEmail";
        }

        /// <summary>
        /// Throws when the base address is empty. The Uri constructor also throws if the
        /// environment variable holds something that is not an absolute URL.
        /// </summary>
        public PushApiClient()
        {
            if (string.IsNullOrEmpty(PushApiBaseUrl))
            {
                throw new Exception(GlobalResources.Exception_ApiNotDefined);
            }
            
            client = new HttpClient
            {
                BaseAddress = new Uri(PushApiBaseUrl)
            };
        }

        /// <summary>
        /// Polls every 100 ms with no timeout until content data exists, so the await lasts until
        /// data is loaded. Settings are then copied once, so later account or language changes need
        /// another Initialize.
        /// </summary>
        public async Task Initialize()
        {
            while (LogicState.CurrentDataContent == null)
            {
                await Task.Delay(100);
            }

            iTheatreApplicationId = MigrateApplicationId(LogicState.CurrentDataContent.MilaTixApplicationId);
            var lang = new Languages();
            // Falls back to French's API parameter when the current language is not among the
            // known languages.
            language = lang.AllLanguages.ContainsKey(Settings.CurrentLanguage) ? Settings.CurrentLanguage.GetApiParameter() : Common.Enums.Language.French.GetApiParameter();

            deviceId = Settings.PhoneId;
            // Both values are null when there is no account. Register then sends an empty userid
            // and leaves out phonenumber.
            userId = Settings.Account?.Email;
            phoneNumber = Settings.Account?.Phone;
            // UiHelper.DeviceOnPlatform picks 1, 2 or 3 by platform. TestNotification wraps this
            // number in semicolons for its type filter.
            deviceType = UiHelper.DeviceOnPlatform(1, 2, 3);
        }

        public void Dispose()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }

        /// <summary>
        /// Prefixes text with the same constant the send methods hash with.
        /// </summary>
        public static string AddSecretKey(string text)
        {
            return SecretKey + text;
        }

        public static string SymmetricalKey()
        {
            return SecretEncryptionKey;
        }

        /// <summary>
        /// Only id 67 on iOS changes, becoming 82. For example, 67 on Android stays 67, and any
        /// other id is returned unchanged.
        /// </summary>
        internal static int MigrateApplicationId(int id)
        {
            return id == 67 && Device.RuntimePlatform == Device.iOS ? 82 : id;
        }

        /// <summary>
        /// Registers this device using the cached state plus the arguments. The three option
        /// parameters are tri-state: null leaves the parameter out, an empty string sends "all",
        /// and any other value is sent as given.
        /// </summary>
        public async Task<CallBase> Register(string deviceToken = null, string deviceName = null, string options = null, string optionsEmail = null, string optionsSms = null)
        {
            try
            {
                DependencyService.Get<IDeviceHook>().LogInfo("PushApiClient:Register");

                // The id is set only by Initialize, so an earlier call returns null before any
                // request.
                if (iTheatreApplicationId <= 0)
                {
                    return null;
                }

                // Only userid and phonenumber are URL-encoded; the other values are inserted as
                // given. An empty deviceName falls back to the platform hook's registration name.
                var url = PushApiEndpoint.Register +
                          "?iddevice=" + (string.IsNullOrEmpty(deviceId) ? string.Empty : deviceId) +
                          "&userid=" + (string.IsNullOrEmpty(userId) ? string.Empty : WebUtility.UrlEncode(userId)) +
                          $"&idphoneapp={iTheatreApplicationId}" +
                          $"&devicetype={deviceType}" +
                          "&name=" + (string.IsNullOrEmpty(deviceName) ? DependencyService.Get<IDeviceHook>().DeviceNameForPushRegistration() : deviceName) +
                          "&devicetoken=" + (string.IsNullOrEmpty(deviceToken) ? string.Empty : deviceToken) +
                          "&language=" + language;

                if (options != null)
                {
                    url += "&optionspush=" + (string.IsNullOrEmpty(options) ? "all" : options);
                }

                if (optionsSms != null)
                {
                    url += "&optionssms=" + (string.IsNullOrEmpty(optionsSms) ? "all" : optionsSms);
                }

                if (optionsEmail != null)
                {
                    url += "&optionsemail=" + (string.IsNullOrEmpty(optionsEmail) ? "all" : optionsEmail);
                }

                // The phone number is sent only when an account exists. An account with an empty
                // phone sends the parameter empty.
                if (phoneNumber != null)
                {
                    url += "&phonenumber=" + (string.IsNullOrEmpty(phoneNumber) ? string.Empty : WebUtility.UrlEncode(phoneNumber));
                }

                url += "&pushVersion=" + PushVersion;

                var result = await client.GetStringAsync(url);

                DependencyService.Get<IDeviceHook>().LogInfo("PushApiClient:Register->GetStringAsync " + result);

                // Success is the text "ok" including its quote marks, compared case-insensitively.
                // Any other reply, even with a success status, gives null.
                if (!string.IsNullOrEmpty(result) && result.ToLower() == "\"ok\"")
                {
                    return new CallBase();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a non-success HTTP status raised by GetStringAsync,
                // becomes a CallBase with one error of code -1 holding the exception message.
                return new CallBase
                {
                    Errors = { new CallErrorContainer { ErrorCode = -1 , ErrorMessage = ex.Message } }
                };

            }
        }

        /// <summary>
        /// Queues a push notification. The text is Base64-encoded, and key is the MD5 of the secret
        /// prefix plus that Base64 text, computed before URL encoding. newsid is sent only for
        /// positive ids, and empty filters are sent as empty parameters.
        /// </summary>
        public async Task<CallBase> CreateMobileAppNotification(string notification, int? linkedItemId = null, DateTime? scheduledDate = null, string langFilter = null, string optionFilter = null, string deviceIdFilter = null,
             string deviceTypeFilter = null)
        {
            try
            {
                // With no application id or no text, it returns null without a request.
                if (iTheatreApplicationId <= 0 || string.IsNullOrEmpty(notification))
                {
                    return null;
                }

                var contentBase64 = TelmerixHelper.Base64Encode(notification);
                var key = TelmerixHelper.BuildMd5Hash(SecretKey + contentBase64);

                // Every parameter is always present, even when empty, so the server receives a
                // fixed set of names. The scheduled date uses DateFormat.
                var result = await client.GetStringAsync(PushApiEndpoint.CreateMobileAppNotification +
                                                         $"?phoneappid={iTheatreApplicationId}" +
                                                         "&contentbase64=" + (string.IsNullOrEmpty(contentBase64) ? string.Empty : WebUtility.UrlEncode(contentBase64)) +
                                                         "&key=" + (string.IsNullOrEmpty(key) ? string.Empty : key) +
                                                         "&newsid=" + (linkedItemId.HasValue && linkedItemId > 0 ? linkedItemId.ToString() : string.Empty) +
                                                         "&scheduleddate=" + (!scheduledDate.HasValue ? string.Empty : scheduledDate.Value.ToString(DateFormat)) +
                                                         "&langfilter=" + (string.IsNullOrEmpty(langFilter) ? string.Empty : langFilter) +
                                                         "&optionfilter=" + (string.IsNullOrEmpty(optionFilter) ? string.Empty : optionFilter) +
                                                         "&deviceidfilter=" + (string.IsNullOrEmpty(deviceIdFilter) ? string.Empty : deviceIdFilter) +
                                                         "&devicetypefilter=" + (string.IsNullOrEmpty(deviceTypeFilter) ? string.Empty : deviceTypeFilter)
                                                         );

                if (!string.IsNullOrEmpty(result) && result.ToLower() == "\"ok\"")
                {
                    return new CallBase();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new CallBase
                {
                    Errors = { new CallErrorContainer { ErrorCode = -1 , ErrorMessage = ex.Message } }
                };

            }
        }

        /// <summary>
        /// Queues an e-mail. The subject and body are each Base64- then URL-encoded, but only the
        /// body goes into bodykey, as MD5 of the secret prefix plus the body's Base64. The
        /// recipient filter is the cached account e-mail.
        /// </summary>
        public async Task<CallBase> CreateMobileAppEmail(string subject, string body, DateTime? scheduledDate=null, string langFilter = null, string optionFilter = null,string deviceIdFilter = null)
        {
            try
            {
                // Both subject and body are required; if either is empty it returns null with no
                // request.
                if (iTheatreApplicationId <= 0 || string.IsNullOrEmpty(subject) || string.IsNullOrEmpty(body))
                {
                    return null;
                }

                var subjectBase64 =  TelmerixHelper.Base64Encode(subject);
                var bodyBase64 = TelmerixHelper.Base64Encode(body);
                var md5Key = TelmerixHelper.BuildMd5Hash(SecretKey+bodyBase64);

                // useridfilter is URL-encoded like userid in Register, and is empty when no
                // account was cached.
                var result = await client.GetStringAsync(PushApiEndpoint.CreateMobileAppEmail +
                                                         $"?phoneappid={iTheatreApplicationId}" +
                                                         "&subjectbase64=" + (string.IsNullOrEmpty(subjectBase64) ? string.Empty : WebUtility.UrlEncode(subjectBase64)) +
                                                         "&bodybase64=" + (string.IsNullOrEmpty(bodyBase64) ? string.Empty : WebUtility.UrlEncode(bodyBase64)) +
                                                         "&bodykey=" + (string.IsNullOrEmpty(md5Key) ? string.Empty : md5Key) +
                                                         "&scheduleddate=" + (!scheduledDate.HasValue ? string.Empty : scheduledDate.Value.ToString(DateFormat)) +
                                                         "&langfilter=" + (string.IsNullOrEmpty(langFilter) ? string.Empty : langFilter) +
                                                         "&optionfilter="+ (string.IsNullOrEmpty(optionFilter)?string.Empty:optionFilter) +
                                                         "&useridfilter=" + (string.IsNullOrEmpty(userId) ? string.Empty : WebUtility.UrlEncode(userId))
                                                         );

                if (!string.IsNullOrEmpty(result) && result.ToLower() == "\"ok\"")
                {
                    return new CallBase();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new CallBase
                {
                    Errors = { new CallErrorContainer { ErrorCode = -1, ErrorMessage = ex.Message } }
                };

            }
        }

        /// <summary>
        /// Queues an SMS through the same Base64-and-MD5 flow as notifications, without newsid. The
        /// recipient filter is the cached account e-mail.
        /// </summary>
        public async Task<CallBase> CreateMobileAppSms(string message, DateTime? scheduledDate = null, string langFilter = null, string optionFilter = null, string deviceIdFilter = null)
        {
            try
            {
                if (iTheatreApplicationId <= 0 || string.IsNullOrEmpty(message))
                {
                    return null;
                }

                var contentBase64 = TelmerixHelper.Base64Encode(message);
                var key = TelmerixHelper.BuildMd5Hash(SecretKey+contentBase64);

                // The key is the MD5 of the secret prefix plus the unencoded Base64 message; only
                // the transmitted copy is URL-encoded.
                var result = await client.GetStringAsync(PushApiEndpoint.CreateMobileAppSms +
                                                         $"?phoneappid={iTheatreApplicationId}" +
                                                         "&contentbase64=" + (string.IsNullOrEmpty(contentBase64) ? string.Empty : WebUtility.UrlEncode(contentBase64)) +
                                                         "&key=" + (string.IsNullOrEmpty(key) ? string.Empty : key) +
                                                         "&scheduleddate=" + (!scheduledDate.HasValue ? string.Empty : scheduledDate.Value.ToString(DateFormat)) +
                                                         "&langfilter=" + (string.IsNullOrEmpty(langFilter) ? string.Empty : langFilter) +
                                                         "&optionfilter=" + (string.IsNullOrEmpty(optionFilter) ? string.Empty : optionFilter) +
                                                         "&useridfilter=" + (string.IsNullOrEmpty(userId) ? string.Empty : WebUtility.UrlEncode(userId))
                                                         );

                if (!string.IsNullOrEmpty(result) && result.ToLower() == "\"ok\"")
                {
                    return new CallBase();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new CallBase
                {
                    Errors = { new CallErrorContainer { ErrorCode = -1, ErrorMessage = ex.Message } }
                };

            }
        }

        /// <summary>
        /// Sends the localized test text only to this device, using the device id filter plus the
        /// device type wrapped in semicolons; for example, type 2 becomes ";2;". It returns
        /// whatever CreateMobileAppNotification returns, including null before Initialize.
        /// </summary>
        public async Task<CallBase> TestNotification()
        {
            var message = GlobalResources.Test_NotificationContent;
            var deviceIdFilter = deviceId;
            var deviceTypeFilter = $";{deviceType};";

            return await CreateMobileAppNotification(message, null, null, null, null, deviceIdFilter, deviceTypeFilter);
        }

        /// <summary>
        /// Sends the localized test subject and body. The request is filtered by the cached account
        /// e-mail, so with no account that filter is empty.
        /// </summary>
        public async Task<CallBase> TestEmail()
        {
            var subject = GlobalResources.Test_EmailSubject;
            var body = GlobalResources.Test_EmailContent;
            var deviceIdFilter = deviceId;

            return await CreateMobileAppEmail(subject, body, null, null, null, deviceIdFilter);
        }

        /// <summary>
        /// Sends the localized test SMS. As with e-mail, recipients are filtered by the cached
        /// account e-mail, and the result is null when the client is not yet initialized.
        /// </summary>
        public async Task<CallBase> TestSms()
        {
            var message = GlobalResources.Test_SmsContent;
            var deviceIdFilter = deviceId;

            return await CreateMobileAppSms(message, null, null, null, deviceIdFilter);
        }
    }
}
