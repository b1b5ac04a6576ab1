/*
 * Gathers HTTPS hosts, redirect paths, query-parameter names, app URI schemes and itsme action
 * names as shared compile-time constants. The full intent URIs are built by constant interpolation
 * from the scheme and host constants, so a host change here carries into every URI built from it.
 * The path and query constants further down restate the tails of those URIs, so parts of a link
 * can be matched on their own.
 */
namespace MobileApp.Shared.Configuration
{
    public class StartupConstants
    {
        public const string URI_SCHEME_HTTPS = "https";

        public const string URI_HOST_SIGN_VDK_BE = "sign.bank.example";

        public const string URI_HOST_TPP_VDK_BE = "tpp.api.bank.example";

        public const string URI_HOST_CONECTUS = "connect.bank.example";

        public const string URI_PATH_DIRECT_ITSME_INTENT = "/deeplink/mobile/prod/itsme/";

        public const string URI_INTENT_XS2A_SIGN = $"{URI_SCHEME_HTTPS}://{URI_HOST_SIGN_VDK_BE}/mobileredirect/xs2a/";

        public const string URI_INTENT_XS2A_PRO_SIGN = $"{URI_SCHEME_HTTPS}://{URI_HOST_SIGN_VDK_BE}/mobileproredirect/xs2a/";

        public const string URI_INTENT_PAYCONIQ_SIGN = $"{URI_SCHEME_HTTPS}://{URI_HOST_SIGN_VDK_BE}/mobileredirect/payconiq/";

        public const string URI_INTENT_ITSME_SIGN = $"{URI_SCHEME_HTTPS}://{URI_HOST_SIGN_VDK_BE}/mobileredirect/itsme/";

        public const string URI_INTENT_ITSME_DIRECT_SIGN = $"{URI_SCHEME_HTTPS}://{URI_HOST_SIGN_VDK_BE}{URI_PATH_DIRECT_ITSME_INTENT}";



        /// <summary>
        /// These are the same five routes as the sign-host group above, built on the TPP host
        /// instead. The two groups have to be kept in step path for path.
        /// </summary>
        public const string URI_INTENT_XS2A_TPP = $"{URI_SCHEME_HTTPS}://{URI_HOST_TPP_VDK_BE}/mobileredirect/xs2a/";

        public const string URI_INTENT_XS2A_PRO_TPP = $"{URI_SCHEME_HTTPS}://{URI_HOST_TPP_VDK_BE}/mobileproredirect/xs2a/";

        public const string URI_INTENT_PAYCONIQ_TPP = $"{URI_SCHEME_HTTPS}://{URI_HOST_TPP_VDK_BE}/mobileredirect/payconiq/";

        public const string URI_INTENT_ITSME_TPP = $"{URI_SCHEME_HTTPS}://{URI_HOST_TPP_VDK_BE}/mobileredirect/itsme/";

        public const string URI_INTENT_ITSME_DIRECT_TPP = $"{URI_SCHEME_HTTPS}://{URI_HOST_TPP_VDK_BE}{URI_PATH_DIRECT_ITSME_INTENT}";



        /// <summary>
        /// The Apple and Google variants differ in their endings: the Apple path ends in "go" with
        /// no trailing slash, while the Google one stops at "/conectuslogin/".
        /// </summary>
        public const string URI_INTENT_CONECTUS_APPLE = $"{URI_SCHEME_HTTPS}://{URI_HOST_CONECTUS}/conectuslogin/go";

        public const string URI_INTENT_CONECTUS_GOOGLE = $"{URI_SCHEME_HTTPS}://{URI_HOST_CONECTUS}/conectuslogin/";



        public const string URI_PATH_PAYCONIQ_INTENT = $"/mobileredirect/payconiq/";

        public const string URI_QUERY_PAYCONIQ_STATE = $"state";

        public const string URI_QUERY_PAYCONIQ_REDIRECT = $"redirect_uri";



        public const string URI_PATH_XS2A_INTENT = $"/mobileredirect/xs2a/";

        public const string URI_PATH_XS2A_PRO_INTENT = $"/mobileproredirect/xs2a/";

        public const string URI_QUERY_XS2A_TOKEN = $"scaSessionToken";



        public const string URI_PATH_CONECTUS_INTENT_APPLE = $"/conectuslogin/go";

        public const string URI_PATH_CONECTUS_INTENT_GOOGLE = $"/conectuslogin/";

        public const string URI_QUERY_CONECTUS_TOKEN = $"token";



        public const string URI_PATH_ITSME_INTENT = $"/mobileredirect/itsme/";

        /// <summary>
        /// The three itsme sub-paths have no leading slash. Appended to URI_PATH_ITSME_INTENT, they
        /// give for example "/mobileredirect/itsme/onboarding/" without a doubled slash.
        /// </summary>
        public const string URI_PATH_ITSME_INTENT_ONBOARDING = $"onboarding/";

        public const string URI_PATH_ITSME_INTENT_REGISTRATION = $"registration/";

        public const string URI_PATH_ITSME_INTENT_SIGN = $"sign/";

        public const string URI_QUERY_ITSME_ID = $"referenceId";

        public const string URI_QUERY_ITSME_ACTION = $"action";

        public const int ITSME_CALLBACK_REQUEST_TIMEOUT_IN_SECONDS = 30;

        public const string ITSME_ACTION_REGISTRATION_MOBILE = "RegistrationMobile";

        public const string ITSME_ACTION_IDENTIFICATION_MOBILE = "IdentificationMobile";



        /// <summary>
        /// This is static readonly because C# has no const arrays. The schemes it lists are consts,
        /// so declaring them further down leaves no nulls here. Each array holds one scheme in
        /// mixed, lower and upper case, each with and without the "11" suffix, six entries in all.
        /// </summary>
        public static readonly string[] URI_BANCONTACT_GENERIC_SCHEMES =
        [
            URI_SCHEME_BEPGENAPP,
            URI_SCHEME_BEPGENAPP11,
            URI_SCHEME_BEPGENAPP_LC,
            URI_SCHEME_BEPGENAPP11_LC,
            URI_SCHEME_BEPGENAPP_UC,
            URI_SCHEME_BEPGENAPP11_UC
        ];

        public static readonly string[] URI_BANCONTACT_VDK_SCHEMES =
        [
            URI_SCHEME_BEPVDK,
            URI_SCHEME_BEPVDK11,
            URI_SCHEME_BEPVDK_LC,
            URI_SCHEME_BEPVDK11_LC,
            URI_SCHEME_BEPVDK_UC,
            URI_SCHEME_BEPVDK11_UC
        ];

        /// <summary>
        /// The three PQP scheme casings appear in neither of the arrays above.
        /// </summary>
        public const string URI_SCHEME_PQPVDK_LC = "pqpbank";

        public const string URI_SCHEME_PQPVDK_UC = "PQPBANK";

        public const string URI_SCHEME_PQPVDK = "PQPbank";

        public const string URI_SCHEME_BEPGENAPP_LC = "bepgenapp";

        public const string URI_SCHEME_BEPGENAPP11_LC = "bepgenapp11";

        public const string URI_SCHEME_BEPVDK_LC = "bepbank";

        public const string URI_SCHEME_BEPVDK11_LC = "bepbank11";

        public const string URI_SCHEME_BEPGENAPP = "BEPGenApp";

        public const string URI_SCHEME_BEPGENAPP11 = "BEPGenApp11";

        public const string URI_SCHEME_BEPVDK = "BEPbank";

        public const string URI_SCHEME_BEPVDK11 = "BEPbank11";

        public const string URI_SCHEME_BEPGENAPP_UC = "BEPGENAPP";

        public const string URI_SCHEME_BEPGENAPP11_UC = "BEPGENAPP11";

        public const string URI_SCHEME_BEPVDK_UC = "BEPBANK";

        public const string URI_SCHEME_BEPVDK11_UC = "BEPBANK11";

        public const string ITSME_ACTION_SIGN = "SignWithItsme";
    }
}
