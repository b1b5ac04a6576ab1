/*
 * Data shapes exchanged with the app's server API, grouped by namespace into requests, responses,
 * loyalty, e-commerce, notification and container-app types. Every response derives from
 * ApiResponse, so a caller can check Success and the error fields before reading the data. Request
 * types pair a parameterless constructor with one that fills their properties, and no type holds
 * logic. Salutation, ErrorCode and the other shared types come in through the static using of
 * SharedMobileHelper.
 */
using System;
using System.Collections.Generic;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models
{
    /// <summary>What every call of the API answers besides its data.</summary>
    public class ApiResponse
    {
        /// <summary>
        /// False unless set, since a new response starts with the bool default.
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// Starts as an empty list, so it can be enumerated without a null check unless something
        /// assigns null.
        /// </summary>
        public List<ErrorCode> Errors { get; set; } = new List<ErrorCode>();
        public string Error { get; set; }
        public string ErrorDescription { get; set; }
    }
}

namespace MobileApps.Common.Models.Request
{
    /// <summary>
    /// One type serves three log-ins: the app alone, a member by e-mail and password, and a member
    /// through a provider token. The fields that are set tell them apart.
    /// </summary>
    public class LoginAppApiRequest
    {
        /// <summary>
        /// Leaves every property at its default, for code that fills the object through the
        /// setters.
        /// </summary>
        public LoginAppApiRequest() { }

        /// <summary>The app's own log-in (no member).</summary>
        public LoginAppApiRequest(string applicationKey, bool appLoadedWithinContainer, string previewPassword, string appVersion, string deviceID, string platform, string deviceType)
        {
            // Both member constructors chain here first, so these seven fields are set in every
            // log-in built by a constructor.
            ApplicationKey = applicationKey; AppLoadedWithinContainer = appLoadedWithinContainer; PreviewPassword = previewPassword;
            AppVersion = appVersion; DeviceID = deviceID; Platform = platform; DeviceType = deviceType;
        }

        /// <summary>A member's log-in by e-mail address and password (the password as typed, or as the server crypted it).</summary>
        public LoginAppApiRequest(string applicationKey, bool appLoadedWithinContainer, string previewPassword, string appVersion, string deviceID, string platform, string deviceType,
            string username, string password, bool memberLogin, bool passwordCrypted)
            : this(applicationKey, appLoadedWithinContainer, previewPassword, appVersion, deviceID, platform, deviceType)
        {
            // MemberLogin comes from the caller here, while the provider log-in always sets it
            // true.
            Username = username; Password = password; MemberLogin = memberLogin; PasswordCrypted = passwordCrypted;
        }

        /// <summary>A member's log-in through a sign-in provider's access token.</summary>
        public LoginAppApiRequest(string applicationKey, bool appLoadedWithinContainer, string appVersion, string deviceID, string platform, string deviceType,
            string oAuthProvider, string oAuthExternalAccessToken, string linkEmailAccountPassword)
            : this(applicationKey, appLoadedWithinContainer, null, appVersion, deviceID, platform, deviceType)
        {
            // The chain passes null for PreviewPassword, so a provider log-in never carries one.
            // Username and Password stay null.
            MemberLogin = true; OAuthProvider = oAuthProvider; OAuthExternalAccessToken = oAuthExternalAccessToken; LinkEmailAccountPassword = linkEmailAccountPassword;
        }

        public string ApplicationKey { get; set; }
        public bool AppLoadedWithinContainer { get; set; }
        public string PreviewPassword { get; set; }
        public string AppVersion { get; set; }
        public string DeviceID { get; set; }
        public string Platform { get; set; }
        public string DeviceType { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool MemberLogin { get; set; }
        /// <summary>
        /// True when Password holds the server-crypted form rather than the text the member typed.
        /// </summary>
        public bool PasswordCrypted { get; set; }
        public string OAuthProvider { get; set; }
        public string OAuthExternalAccessToken { get; set; }
        /// <summary>
        /// Set only by the provider log-in constructor and null in the other two.
        /// </summary>
        public string LinkEmailAccountPassword { get; set; }
    }

    public class SignupMemberApiRequest
    {
        public SignupMemberApiRequest() { }
        public SignupMemberApiRequest(Salutation salutation, string firstName, string lastName, string emailAddress, string password, string birthday)
        {
            // Birthday is kept as a string, so no date format is checked here.
            Salutation = salutation; FirstName = firstName; LastName = lastName; EmailAddress = emailAddress; Password = password; Birthday = birthday;
        }
        public Salutation Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string Birthday { get; set; }
    }

    /// <summary>
    /// Has no properties, so an instance carries no data.
    /// </summary>
    public class GetDashboardAppApiRequest { }

    public class RegisterDeviceEndpointRequest
    {
        public RegisterDeviceEndpointRequest() { }
        /// <summary>
        /// unregister defaults to false, so a caller names it only to remove a registration.
        /// ApplicationKey is a Guid here, while the log-in request keeps it as a string.
        /// </summary>
        public RegisterDeviceEndpointRequest(Guid applicationKey, string topicArn, string endpointArn, string platform, string deviceType, bool isContainerApp, bool appLoadedWithinContainer, bool unregister = false)
        {
            ApplicationKey = applicationKey; TopicArn = topicArn; EndpointArn = endpointArn; Platform = platform; DeviceType = deviceType;
            IsContainerApp = isContainerApp; AppLoadedWithinContainer = appLoadedWithinContainer; Unregister = unregister;
        }
        public Guid ApplicationKey { get; set; }
        public string TopicArn { get; set; }
        public string EndpointArn { get; set; }
        public string Platform { get; set; }
        public string DeviceType { get; set; }
        public bool IsContainerApp { get; set; }
        public bool AppLoadedWithinContainer { get; set; }
        public bool Unregister { get; set; }
    }

    public class RegisterStatisticActionApiRequest
    {
        public RegisterStatisticActionApiRequest() { }
        /// <summary>
        /// PageUniqueID is nullable, so an action can be recorded without a page. LatLng is one
        /// string rather than two numbers.
        /// </summary>
        public RegisterStatisticActionApiRequest(StatisticActionType actionType, Guid? pageUniqueID, string latLng) { ActionType = actionType; PageUniqueID = pageUniqueID; LatLng = latLng; }
        public StatisticActionType ActionType { get; set; }
        public Guid? PageUniqueID { get; set; }
        public string LatLng { get; set; }
    }

    public class UpdateNotificationCountRequest
    {
        public UpdateNotificationCountRequest() { }
        /// <summary>
        /// The count request carries only the container flag and the notification type. The server
        /// answers with the number in UpdateNotificationCountResponse.Count.
        /// </summary>
        public UpdateNotificationCountRequest(bool isContainerApp, UpdateNotificationType type) { IsContainerApp = isContainerApp; Type = type; }
        public bool IsContainerApp { get; set; }
        public UpdateNotificationType Type { get; set; }
    }

    public class MarkMessageAsReadApiRequest
    {
        public MarkMessageAsReadApiRequest() { }
        /// <summary>
        /// hasRead is passed in, so the same request can mark a message read or unread.
        /// </summary>
        public MarkMessageAsReadApiRequest(Guid messageUniqueID, bool hasRead) { MessageUniqueID = messageUniqueID; HasRead = hasRead; }
        public Guid MessageUniqueID { get; set; }
        public bool HasRead { get; set; }
    }
}

namespace MobileApps.Common.Models.Response
{
    /// <summary>
    /// Carries the access token, the app's branding and colours, its SNS topic ARNs and, after a
    /// member log-in, the member's state and contact details.
    /// </summary>
    public class LoginAppApiResponse : ApiResponse
    {
        public string AccessToken { get; set; }
        public string ApplicationKey { get; set; }
        public string AppTitle { get; set; }
        public string VendorName { get; set; }
        public string AppShareUrl { get; set; }
        public string VendorLogoImageUrl { get; set; }
        public string LoginBackdropImageUrl { get; set; }
        public bool PromptLoginOnStartup { get; set; }
        public bool PromptLoginOnStartupAllowSkip { get; set; }
        public string BackgroundColor { get; set; }
        public string BackgroundColorSecondary { get; set; }
        public string TileFontColor { get; set; }
        public string ButtonColor { get; set; }
        public string PrimarySystemTopicArn { get; set; }
        public string ContainerTopicArn { get; set; }
        public string StandaloneTopicArn { get; set; }
        public string AdminTopicArn { get; set; }
        public bool MemberLoggedIn { get; set; }
        public bool MemberNotFound { get; set; }
        public bool IsFirstLogin { get; set; }
        /// <summary>
        /// Filled in the response when the server hands back a crypted password. The member log-in
        /// request has a matching PasswordCrypted flag for sending such a value.
        /// </summary>
        public string CryptedPassword { get; set; }
        /// <summary>
        /// Starts at Salutation.None rather than the enum's default value.
        /// </summary>
        public Salutation ContactSalutation { get; set; } = Salutation.None;
        public string ContactFirstName { get; set; }
        public string ContactLastName { get; set; }
        public string ContactPhoneNumber { get; set; }
        public string ContactPostcode { get; set; }
    }

    public class SignupMemberApiResponse : ApiResponse { }

    public class UpdateNotificationCountResponse : ApiResponse { public int Count { get; set; } }

    public class RegisterDeviceEndpointResponse : ApiResponse { }

    public class RegisterStatisticActionApiResponse : ApiResponse { }

    public class MarkMessageAsReadApiResponse : ApiResponse { }

    public class GetDashboardAppApiResponse : ApiResponse
    {
        /// <summary>
        /// Pages, loyalty programmes, offers and menus start as empty lists and can be enumerated
        /// without a null check.
        /// </summary>
        public List<AppApiPage> Pages { get; set; } = new List<AppApiPage>();
        public List<AppApiLoyaltyProgram> LoyaltyPrograms { get; set; } = new List<AppApiLoyaltyProgram>();
        public List<AppApiOffer> Offers { get; set; } = new List<AppApiOffer>();
        /// <summary>
        /// Messages alone has no initializer, so it is null until assigned.
        /// </summary>
        public List<AppApiMessage> Messages { get; set; }
        public List<AppApiMenu> Menus { get; set; } = new List<AppApiMenu>();
        public bool TopRightIconVisible { get; set; }
        public bool UsesMessaging { get; set; }
        public bool AlertsVisible { get; set; }
        public int AlertsCount { get; set; }
        /// <summary>
        /// Each font name comes with a separate file name, in both the primary and the secondary
        /// pair.
        /// </summary>
        public string PrimaryAppFont { get; set; }
        public string PrimaryAppFontFilename { get; set; }
        public string SecondaryAppFont { get; set; }
        public string SecondaryAppFontFilename { get; set; }
    }
}

namespace MobileApps.Common.Models.Request
{
    /// <summary>
    /// Unlike the other requests, this one carries the access token and the app's ID in its own
    /// body. The matching response sits in the Notification namespace.
    /// </summary>
    public class GetSessionTopicArnRequest
    {
        public GetSessionTopicArnRequest() { }
        public GetSessionTopicArnRequest(string accessToken, Guid appUniqueID, SessionTopicType topicType) { AccessToken = accessToken; AppUniqueID = appUniqueID; TopicType = topicType; }
        public string AccessToken { get; set; }
        public Guid AppUniqueID { get; set; }
        public SessionTopicType TopicType { get; set; }
    }

}

namespace MobileApps.Common.Models.Notification
{
    /// <summary>
    /// TopicArn is the only data besides the shared ApiResponse fields.
    /// </summary>
    public class GetSessionTopicArnResponse : ApiResponse { public string TopicArn { get; set; } }
}

namespace MobileApps.Common.Models.Loyalty
{
    /// <summary>
    /// Failed is the first member, so a result left unset reads as Failed.
    /// </summary>
    public enum LoyaltyScanResult { Failed, Success, RewardUnlocked }

    public class GetLoyaltyProgramApiRequest
    {
        public GetLoyaltyProgramApiRequest() { }
        public GetLoyaltyProgramApiRequest(Guid loyaltyProgramUniqueID) { LoyaltyProgramUniqueID = loyaltyProgramUniqueID; }
        public Guid LoyaltyProgramUniqueID { get; set; }
    }

    public class GetLoyaltyProgramApiResponse : ApiResponse
    {
        public string Reward { get; set; }
        public string RewardDescription { get; set; }
        public string BackgroundImageUrl { get; set; }
        public string CongratsSubTitle { get; set; }
        /// <summary>
        /// Here both point counts are plain ints, so they read 0 when not sent.
        /// </summary>
        public int PointsRequired { get; set; }
        public int PointsRemaining { get; set; }
        public int RewardsNotRedeemed { get; set; }
        public bool MaxRepeatsReached { get; set; }
    }

    public class ScanLoyaltyCodeApiRequest
    {
        public ScanLoyaltyCodeApiRequest() { }
        /// <summary>
        /// The scanned code travels with the programme it is meant for and the position as one
        /// LatLng string.
        /// </summary>
        public ScanLoyaltyCodeApiRequest(string code, Guid loyaltyProgramUniqueID, string latLng) { Code = code; LoyaltyProgramUniqueID = loyaltyProgramUniqueID; LatLng = latLng; }
        public string Code { get; set; }
        public Guid LoyaltyProgramUniqueID { get; set; }
        public string LatLng { get; set; }
    }

    public class ScanLoyaltyCodeApiResponse : ApiResponse
    {
        public LoyaltyScanResult Result { get; set; }
        public string ResultTitle { get; set; }
        public string ResultMessage { get; set; }
        public int PointsAdded { get; set; }
        /// <summary>
        /// Nullable here, unlike in GetLoyaltyProgramApiResponse, so a scan answer can leave the
        /// point counts unset instead of reporting 0.
        /// </summary>
        public int? PointsRequired { get; set; }
        public int? PointsRemaining { get; set; }
        public int RewardsNotRedeemed { get; set; }
        public bool MaxRepeatsReached { get; set; }
        public string CongratsTitle { get; set; }
        public string Reward { get; set; }
    }

    public class RedeemLoyaltyRewardApiRequest
    {
        public RedeemLoyaltyRewardApiRequest() { }
        /// <summary>
        /// Redeeming names only the programme and position, with no code, unlike a scan.
        /// </summary>
        public RedeemLoyaltyRewardApiRequest(Guid loyaltyProgramUniqueID, string latLng) { LoyaltyProgramUniqueID = loyaltyProgramUniqueID; LatLng = latLng; }
        public Guid LoyaltyProgramUniqueID { get; set; }
        public string LatLng { get; set; }
    }

    public class RedeemLoyaltyRewardApiResponse : ApiResponse
    {
        /// <summary>
        /// An int, so it reads 0 when the server sends nothing.
        /// </summary>
        public int RedemptionsRemaining { get; set; }
        public bool MaxRepeatsReached { get; set; }
    }
}

namespace MobileApps.Common.Models.Ecommerce
{

    /// <summary>
    /// The offer responses report remaining redemptions as plain ints, which read 0 when unset.
    /// </summary>
    public class GetOfferApiResponse : ApiResponse { public int RedemptionsRemaining { get; set; } }


    public class PurchaseOfferApiResponse : ApiResponse { public string PurchaseSuccessText { get; set; } }

    public class RedeemOfferApiResponse : ApiResponse { public int RedemptionsRemaining { get; set; } }
}

namespace MobileApps.Common.Models.Request
{
    public class GetOfferApiRequest
    {
        public GetOfferApiRequest() { }
        public GetOfferApiRequest(Guid offerUniqueID) { OfferUniqueID = offerUniqueID; }
        public Guid OfferUniqueID { get; set; }
    }

    public class RedeemOfferApiRequest
    {
        public RedeemOfferApiRequest() { }
        /// <summary>
        /// Like a loyalty scan, an offer redemption sends a code, the offer's ID and the position
        /// as one LatLng string.
        /// </summary>
        public RedeemOfferApiRequest(string code, Guid offerUniqueID, string latLng) { Code = code; OfferUniqueID = offerUniqueID; LatLng = latLng; }
        public string Code { get; set; }
        public Guid OfferUniqueID { get; set; }
        public string LatLng { get; set; }
    }

    public class PurchaseOfferApiRequest
    {
        public PurchaseOfferApiRequest() { }
        /// <summary>
        /// Besides the offer and quantity, this carries the buyer's contact details, e-mail address
        /// and a password. Quantity is not range-checked here.
        /// </summary>
        public PurchaseOfferApiRequest(Guid offerUniqueID, int quantity, Salutation salutation, string firstName, string lastName, string phoneNumber, string postcode, string emailAddress, string password)
        {
            OfferUniqueID = offerUniqueID; Quantity = quantity; Salutation = salutation; FirstName = firstName; LastName = lastName;
            PhoneNumber = phoneNumber; Postcode = postcode; EmailAddress = emailAddress; Password = password;
        }
        public Guid OfferUniqueID { get; set; }
        public int Quantity { get; set; }
        public Salutation Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Postcode { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
    }
}

namespace MobileApps.Common.Models.ContainerApp
{
    /// <summary>What the container's page hands the app with a command.</summary>
    public class ContainerClientRequest
    {
        /// <summary>
        /// Every field is a string, including the application key, which the API requests keep as a
        /// string or a Guid depending on the type.
        /// </summary>
        public string ApplicationKey { get; set; }
        public string AppTitle { get; set; }
        public string AppIcon { get; set; }
        public string VendorLogoImageUrl { get; set; }
        public string VendorLoginBackdropImageUrl { get; set; }
    }

    /// <summary>
    /// Apps starts as an empty list, so an empty dashboard enumerates without a null check.
    /// </summary>
    public class ContainerDashboard { public List<string> Apps { get; set; } = new List<string>(); }

    public class ContainerRemoveDataAccess
    {
        /// <summary>
        /// Pairs the application key with a message to show when data access for that app is
        /// removed.
        /// </summary>
        public string ApplicationKey { get; set; }
        public string Message { get; set; }
    }

    public class AppDeleteRequest
    {
        /// <summary>
        /// Both identifiers are kept as strings.
        /// </summary>
        public string UniqueID { get; set; }
        public string ApplicationKey { get; set; }
        public string AppDeletedMessage { get; set; }
    }

    public class RemoveDataAccessApiRequest
    {
        public RemoveDataAccessApiRequest() { }
        /// <summary>
        /// Names the app whose data access is removed. The answer is a bare ApiResponse.
        /// </summary>
        public RemoveDataAccessApiRequest(string applicationKey) { ApplicationKey = applicationKey; }
        public string ApplicationKey { get; set; }
    }

    public class RemoveDataAccessApiResponse : ApiResponse { }
}

namespace MobileApps.Common.Models.Request
{
    /// <summary>A log entry kept on the device until it can be sent.</summary>
    public class LogRequest
    {
        public string Message { get; set; }
        public string Details { get; set; }
        public string Exception { get; set; }
        /// <summary>
        /// Starts at 0, and nothing in this type increases it.
        /// </summary>
        public int RetryCount { get; set; }
    }
}
