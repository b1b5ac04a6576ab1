namespace MobileApp.Shared.Configuration;

/// <summary>
/// This class holds app constants that are used and shared accros multiple projects.
/// </summary>
public static class AppConstants
{
    /// <summary>
    /// Name of the welkom banner image
    /// </summary>
    public const string BANNER_BACKGROUND = "welkombanner-background.jpg";

    /// <summary>
    /// Name of the login banner image
    /// </summary>
    public const string LOGIN_BACKGROUND = "login-background.jpg";

    /// <summary>
    /// Key for the ioclayer
    /// </summary>
    public const string MEM_KEY_IOCLAYER = "IocLayer";

    /// <summary>
    /// Key for single instances in the memory cache manager
    /// </summary>
    public const string MEM_KEY_MODAL_WINDOW = "ModalWindow";

    /// <summary>
    /// Key used for filling the status bar height into memory cache
    /// </summary>
    public const string MEM_KEY_STATUS_BAR_HEIGHT = "StatusBarHeight";

    /// <summary>
    /// Key used for startup modus a.k.a. startup deeplinks
    /// </summary>
    public const string MEM_KEY_STARTUP_MODUS = "StartupModus";

    /// <summary>
    /// Key for storing the aspsp called in IntentActivity (Android).
    /// </summary>
    public const string MEM_KEY_XS2A_DATA = "Xs2aIntentData";

    /// <summary>
    /// Key for storing the transaction object called in IntentActivity (Android).
    /// </summary>
    public const string MEM_KEY_PAYCONIQ_DATA = "PayconiqIntentData";

    /// <summary>
    /// Key for storing the conectus session
    /// </summary>
    public const string MEM_KEY_CONECTUS_DATA = "ConectusIntentData";

    /// <summary>
    /// Key for storing the bancontact IntentData
    /// </summary>
    public const string MEM_KEY_BANCONTACT_DATA = "BancontactIntentData";

    /// <summary>
    /// Key for storing the universal state Flag
    /// </summary>
    public const string MEM_KEY_ALLOW_RESTART_UNIVERSAL_LINK = "AllowRestartUniversalLink";

    /// <summary>
    /// Key for storing the current user in the memoryCache
    /// </summary>
    public const string MEM_KEY_CURRENT_USER = "CurrentUser";

    /// <summary>
    /// Key for storing the current subscription in the memoryCache
    /// </summary>
    public const string MEM_KEY_CURRENT_SUBSCRIPTION = "CurrentSubscription";

    /// <summary>
    /// Key for storing whether the app was restarted without a session being established (APPKillTriggerDonation)
    /// </summary>
    public const string MEM_KEY_APP_RESTARTED_SESSION_LOST = "AppRestartedSessionLost";

    /// <summary>
    /// Key for storing whether mobile payment initiate is enabled
    /// </summary>
    public const string MEM_KEY_IS_PAYMENT_INITIATE_ENABLED = "IsMobilePaymentInitiateEnabled";

    /// <summary>
    /// Key for storing whether mobile payment retrieve is enabled
    /// </summary>
    public const string MEM_KEY_IS_PAYMENT_RETRIEVE_ENABLED = "IsMobilePaymentRetrieveEnabled";

    /// <summary>
    /// Key for storing the config for payment initiate
    /// </summary>
    public const string MEM_KEY_MOBILE_PAYMENT_INITIATE_CONFIG = "MobilePaymentInitiateConfig";

    /// <summary>
    /// Key for storing the QR support URI for scaning pictures in banner
    /// </summary>
    public const string MEM_KEY_QR_SUPPORT_URI = "QrSupportUri";

    /// <summary>
    /// Key of the SELVEZO redirect url for ITSME
    /// </summary>
    public const string MEM_KEY_ITSME_SELVEZO_REDIRECT_URL = "ItsMeSelvezoRedirectUrl";

    /// <summary>
    /// Key of the reference id from ITSME
    /// </summary>
    public const string MEM_KEY_ITSME_REFERENCE_ID = "ItsMeReferenceId";

    /// <summary>
    /// Key for the sca sign type used to determine when payments have to be signed.
    /// </summary>
    public const string MEM_KEY_SCA_SIGN_TYPE = "ScaSignType";

    /// <summary>
    /// Being a const, this value is compiled into every project that uses it, so changing it means
    /// rebuilding all of them. Cache lookups match on the exact string, so the value must stay
    /// unique among the MEM_KEY constants. Reading and writing code must both use this constant.
    /// </summary>
    public const string MEM_KEY_SESSION_TIME_DATA = "SessionTimeData";

    /// <summary>
    /// Key for storing whether AutoLogin should take place
    /// </summary>
    public const string MEM_KEY_AUTO_LOGIN = "AutoLogin";

    /// <summary>
    /// Key for storing whether the statusbar text should be dark or not
    /// </summary>
    public const string MEM_KEY_STATUSBAR_IS_DARK_COLOR = "StatusBarIsDarkColor";

    /// <summary>
    /// Feature flag for payment files
    /// </summary>
    public const string FEATURE_FLAG_PAYMENT_FILES = "IsPaymentFilesEnabled";

    /// <summary>
    /// Feature flag for banking switching
    /// </summary>
    public const string FEATURE_FLAG_BANKSWITCH = "IsBankSwitchEnabled";

    /// <summary>
    /// Feature flag for sca signing
    /// </summary>
    public const string FEATURE_FLAG_SCA_SIGNING = "IsScaSigningEnabled";

    /// <summary>
    /// Feature flag for VOP
    /// </summary>
    public const string FEATURE_FLAG_VERIFICATION_OF_PAYEE = "IsVopEnabled";

    /// <summary>
    /// Feature flag for FavoritePaymentCard selection
    /// </summary>
    public const string FEATURE_FLAG_FAVORITE_PAYMENT_CARD = "IsFavoritePaymentCardSelectionEnabled";

    /// <summary>
    /// The SecureStorage key which is used to store the information if the session state is logged in or logged out.
    /// </summary>
    public const string SESSION_LOGGED_IN = "SESSION_LOGGED_IN";

    /// <summary>
    /// The SecureStorage key which is used to store the information if the session state is logged in or logged out.
    /// </summary>
    public const string SESSION_LOGGED_OUT = "SESSION_LOGGED_OUT";

    /// <summary>
    /// The SecureStorage key which is used to store the information whether ios or android was restarted.
    /// </summary>
    public const string SESSION_LOGOUT_APP_RESTARTED = "SESSION_LOGOUT_APP_RESTARTED";

    /// <summary>
    /// The SecureStorage key which is used to store the information if the session state is logged in or logged out.
    /// </summary>
    public const string SESSION_INACTIVE = "SESSION_INACTIVE";

    /// <summary>
    /// Indicates that it is permitted to automatically perform a logout once the app resumes from the background.
    /// </summary>
    public const string AUTO_LOGOUT_ON_RESUME = "AUTO_LOGOUT_ON_RESUME";

    /// <summary>
    /// Key for the current language
    /// </summary>
    /// <remarks>Should be the exact same as Backends SecureStorageKeys.LANGUAGE</remarks>
    public const string LANGUAGE = "LANGUAGE";

    /// <summary>
    /// Key indicating the TabBadge initialization needs to be performed again.
    /// </summary>
    public const string TAB_BADGE_INIT_REQUIRED = "TAB_BADGE_INIT_REQUIRED";
}
