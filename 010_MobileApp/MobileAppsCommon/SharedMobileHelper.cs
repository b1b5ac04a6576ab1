/*
 * Keeps the app's process-wide state in static fields. This includes where the server is, which
 * app is loaded and how it looks, the token the API calls send, the saved per-app logins, and the
 * lists the home call fills. It also holds the enums the screens and the API share. ApplyLogin
 * writes the state after a login, and ApiService reads DOMAIN_ROOT_URL and ACCESS_TOKEN on every
 * call. APP_SETTINGS and GLOBAL_PROFILE are recomputed from ALL_APPS_SETTINGS on each read, so
 * they always follow the list and the current APPLICATION_KEY. No member here locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApps.Common.Models;

namespace MobileApps.Common
{
    public enum ActiveTab { Home }

    /// <summary>
    /// The app's shared state: the server's addresses, the app (tenant) loaded and its look, the access token, the
    /// saved apps with their member logins, and the data the home call brought; with the codes the screens test.
    /// </summary>
    public static partial class SharedMobileHelper
    {
        public enum AlertMessage
        {
            Error, GenericError, GeneralNotification, ConnectionFailure, AppLoadFailure, AppDeleted, HomeScreenLoadFailure,
            RegisterIDAlreadyExists, PageLoadFailure, ActionFailure, InvalidUsername, InvalidPassword, LoginSuccess,
            LoginFailureAuthentication, OAuthProviderError, EmailNotApproved, MemberLoginFailed, MemberLoginInvalidEmailPassword,
            MemberLoginReturningSuccess, SignupMemberDuplicateEmailAddress, OperationUnsuccessful, TryAgainLater,
            MSG_ERROR_LOADING_LOYALTY_PROGRAMS,
        }

        public enum AlertType { None, Success, Failure, Information, Notification, Warning, Error, ERROR, SUCCESS, INFO, OK_CANCEL }

        /// <summary>
        /// ApiService.Post adds NotFound or GeneralException itself when a call brings no readable
        /// answer.
        /// </summary>
        public enum ErrorCode
        {
            GeneralException, NotFound, Invalid, MemberLoginInvalid, SignupMemberDuplicateEmailAddress, PasswordVerificationNeeded,
            AlreadySignedUp, CouldNotContactAuthenticator, EMAIL_TAKEN, Unauthorised, Invalid_QR_Code_For_Loyalty_Program,
            Loyalty_Program_Max_Daily_Scans_Reached, Loyalty_Program_Max_Repeats_Reached, NoRewardToRedeem, NoRedemptionsRemaining,
        }

        public enum FontType
        {
            Default, BoldDefault, Bold, Header, Metadata, Display_1, PRIMARY, PrimaryBold, PrimaryWithDefault, SECONDARY,
            Secondary, SecondaryFont, OPEN_SANS_LIGHT, MONTSERRAT_REGULAR,
        }

        /// <summary>The order is the title picker's: the dialog's index is cast to it.</summary>
        public enum Salutation { Undefined = -1, Mr = 0, Mrs = 1, Ms = 2, Miss = 3, None = 4 }

        public enum SessionTopicType { Global, Customer, Standalone, StandaloneApp, ContainerApp, DependentApp, ClientAdmin }

        public enum AppLoggingLevel { None, Error, Lifecycle, Debug, Verbose }

        public enum StatisticActionType { AppStart, PageDetail, PageLike, ShareContent, DetailPageShared }

        public enum UpdateNotificationType { Messages, Alerts }

        /// <summary>
        /// These names are compared with a page's code only through GetPageTypeCodeString, which
        /// lower-cases them. For example, LOYALTY gives "loyalty" and Standard gives "standard", so
        /// the mixed casing here has no effect.
        /// </summary>
        public enum PageTypeCode { Standard, Catalog, Support, Contact, Map, LOYALTY, OFFER, REDEEM }

        public enum TileVAlignment { TOP, MIDDLE, BOTTOM }

        public enum TileHAlignment { Left, Center, Right }

        // The server; LOYALTY_API_URL points the app at another one (README).
        public static string DOMAIN_ROOT_URL = (Environment.GetEnvironmentVariable("LOYALTY_API_URL") ?? "https://api.norvinor.example").TrimEnd('/');
        /// <summary>
        /// Copied from DOMAIN_ROOT_URL once when the class initialises; a later change to
        /// DOMAIN_ROOT_URL does not move this address.
        /// </summary>
        public static string DOMAIN_ROOT_ADMIN_URL = DOMAIN_ROOT_URL;
        /// <summary>
        /// Computed on each read, so it follows any change to DOMAIN_ROOT_ADMIN_URL.
        /// </summary>
        public static string ContainerShellUrl => DOMAIN_ROOT_ADMIN_URL + "/wca/container";

        /// <summary>
        /// The container shell's own key; GLOBAL_PROFILE skips the saved entry carrying it.
        /// </summary>
        public static string CONTAINER_APPLICATION_KEY = "00000000-0000-0000-0000-00000000c0de";
        public static string APPLICATION_KEY;
        public static bool IsContainerApp;
        public static bool AppLoadedWithinContainer;
        /// <summary>
        /// Null until ApplyLogin sets it.
        /// </summary>
        public static string ACCESS_TOKEN;

        public static string APPLICATION_TITLE;
        public static string VENDOR_NAME;
        public static string APP_SHARE_URL;
        public static string VENDOR_LOGO_IMAGE_URL;
        public static string LOGIN_BACKDROP_IMAGE_URL;
        public static bool PROMPT_LOGIN_ON_STARTUP = true;
        public static bool PROMPT_LOGIN_ON_STARTUP_ALLOW_SKIP = true;
        public static AppLoggingLevel APP_LOGGING_LEVEL = AppLoggingLevel.Lifecycle;

        /// <summary>
        /// These two defaults survive a login whose answer brings no colour, because ApplyLogin
        /// overwrites them only with non-empty values.
        /// </summary>
        public static string CUSTOM_BACKGROUND_COLOR = "#3F51B5";
        public static string CUSTOM_BACKGROUND_COLOR_SECONDARY = "#303F9F";
        public static bool CUSTOM_BACKGROUND_COLOR_ISDARK;
        public static bool CUSTOM_BACKGROUND_COLOR_SECONDARY_ISDARK;
        /// <summary>
        /// Unlike the two background colours, ApplyLogin overwrites this and BUTTON_BG_COLOR even
        /// with null.
        /// </summary>
        public static string CUSTOM_TILE_FONT_COLOR;
        public static string BUTTON_BG_COLOR;
        public static string BUTTON_TEXT_COLOR;
        public static string BUTTON_TEXT_COLOR_SECONDARY;

        public static bool LEFT_MENU_ITEM_VISIBLE;
        public static string LEFT_MENU_ITEM_TITLE;
        public static string LEFT_MENU_ITEM_IMAGE_URL;
        public static string LEFT_MENU_ITEM_LINK_URL;

        public static string PRIMARY_SYSTEM_TOPIC_ARN;
        public static string AMAZON_SNS_TOPIC_ARN_CONTAINER;
        public static string AMAZON_SNS_TOPIC_ARN_STANDALONE_APP;
        public static string AMAZON_SNS_TOPIC_ARN_ADMIN;
        public static string AMAZON_SNS_ENDPOINT_ARN;

        /// <summary>
        /// Each lookup below takes the first entry with a matching key, so a later entry with a
        /// duplicate key is never found.
        /// </summary>
        public static List<AppSetting> ALL_APPS_SETTINGS = new List<AppSetting>();

        /// <summary>The saved settings of the app loaded now.</summary>
        public static AppSetting APP_SETTINGS => ALL_APPS_SETTINGS.FirstOrDefault(x => x.ApplicationKey == APPLICATION_KEY);

        /// <summary>The member last logged in on this device, in any saved app.</summary>
        public static AppSetting GLOBAL_PROFILE => ALL_APPS_SETTINGS.FirstOrDefault(x => x.IsLoggedIn && x.ApplicationKey != CONTAINER_APPLICATION_KEY);

        /// <summary>
        /// Null when no saved entry has the key.
        /// </summary>
        public static AppSetting GetAppSettingsByApplicationKey(string applicationKey) => ALL_APPS_SETTINGS.FirstOrDefault(x => x.ApplicationKey == applicationKey);

        public static List<AppApiPage> API_PAGE_DATA = new List<AppApiPage>();
        public static List<AppApiLoyaltyProgram> API_LOYALTY_PROGRAMS_DATA = new List<AppApiLoyaltyProgram>();
        public static List<AppApiOffer> API_OFFERS_DATA = new List<AppApiOffer>();
        public static List<AppApiMessage> API_MESSAGES_DATA = new List<AppApiMessage>();
        public static List<AppApiMessage> API_MESSAGE_ANNOUNCEMENTS_DATA = new List<AppApiMessage>();
        public static List<AppApiMenu> API_MENU_DATA = new List<AppApiMenu>();
        public static bool TOP_RIGHT_ICON_VISIBLE;
        public static bool MESSAGING_VISIBLE;
        public static bool ALERTS_VISIBLE;
        public static int ALERTS_COUNT;

        /// <summary>
        /// Counts only the announcements list, not API_MESSAGES_DATA, and treats a null list as
        /// empty.
        /// </summary>
        public static IEnumerable<AppApiMessage> UnreadMessages => (API_MESSAGE_ANNOUNCEMENTS_DATA ?? new List<AppApiMessage>()).Where(x => !x.HasRead);

        public static string GetPageTypeCodeString(PageTypeCode code) => code.ToString().ToLowerInvariant();

        /// <summary>
        /// Only "standard" and "catalog" allow comments. The match is exact and case-sensitive, so
        /// a page sending "Standard" gets no comments.
        /// </summary>
        public static bool PageTypeAllowsComments(string pageTypeCode)
            => pageTypeCode == GetPageTypeCodeString(PageTypeCode.Standard) || pageTypeCode == GetPageTypeCodeString(PageTypeCode.Catalog);

        /// <summary>An address as a browser takes it: a scheme is added where none is given, and a path from the
        /// server's root gets the server's address.</summary>
        public static string ParseUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return url;
            if (url.StartsWith("/")) return DOMAIN_ROOT_URL + url;
            return url.Contains("://") || url.StartsWith("tel:") || url.StartsWith("mailto:") ? url : "http://" + url;
        }

        /// <summary>What a successful log-in hands the app: its token, look and settings.</summary>
        public static void ApplyLogin(Models.Response.LoginAppApiResponse response)
        {
            // The token replaced here is sent by every later ApiService call. The string fields
            // are copied straight from the answer, so a value missing there becomes null here.
            ACCESS_TOKEN = response.AccessToken;
            APPLICATION_TITLE = response.AppTitle;
            VENDOR_NAME = response.VendorName;
            APP_SHARE_URL = response.AppShareUrl;
            VENDOR_LOGO_IMAGE_URL = response.VendorLogoImageUrl;
            LOGIN_BACKDROP_IMAGE_URL = response.LoginBackdropImageUrl;
            PROMPT_LOGIN_ON_STARTUP = response.PromptLoginOnStartup;
            PROMPT_LOGIN_ON_STARTUP_ALLOW_SKIP = response.PromptLoginOnStartupAllowSkip;
            if (!string.IsNullOrEmpty(response.BackgroundColor)) CUSTOM_BACKGROUND_COLOR = response.BackgroundColor;
            if (!string.IsNullOrEmpty(response.BackgroundColorSecondary)) CUSTOM_BACKGROUND_COLOR_SECONDARY = response.BackgroundColorSecondary;
            CUSTOM_TILE_FONT_COLOR = response.TileFontColor;
            BUTTON_BG_COLOR = response.ButtonColor;
            PRIMARY_SYSTEM_TOPIC_ARN = response.PrimarySystemTopicArn;
            AMAZON_SNS_TOPIC_ARN_CONTAINER = response.ContainerTopicArn;
            AMAZON_SNS_TOPIC_ARN_STANDALONE_APP = response.StandaloneTopicArn;
            AMAZON_SNS_TOPIC_ARN_ADMIN = response.AdminTopicArn;
        }
    }
}

namespace MobileApps.Common
{
    /// <summary>
    /// Both methods return null for null input. FixEmailAddress relies on the null-conditional,
    /// while TrimOrNullTitleCase relies on its whitespace test, which also maps blank text to null.
    /// ToTitleCase runs on lower-cased text because it leaves all-capital words untouched; for
    /// example, "  hELLO wORLD " becomes "Hello World".
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>An e-mail address as typed, made plain: no spaces, lower case.</summary>
        public static string FixEmailAddress(this string emailAddress) => emailAddress?.Replace(" ", "").ToLowerInvariant();

        /// <summary>The text trimmed, with each word capitalised; null where there is no text.</summary>
        public static string TrimOrNullTitleCase(this string text)
            => string.IsNullOrWhiteSpace(text) ? null : System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.Trim().ToLowerInvariant());
    }
}
