using System;
using System.Collections.Generic;
using System.Globalization;

namespace MobileApp
{
    /// <summary>
    /// App-wide settings. Static fields are initialised in the order they are written, so any field
    /// that reads another field must come after it.
    /// </summary>
    public class Constants
    {
        // Only used when hardcoded GetString("somestring") is referenced in code
        public class PickerDefaultItem
        {
            public static readonly string Optional = "* Optional *";
            public static readonly string Required = "* Required *";
        };

        public static string AppName = "CONTOSO";
        public static string BrandCode = "CONTOSO";
        public static string CopyRightText = "Copyright " + DateTime.Now.Year.ToString(EnforcedCulture) + " FABRIKAM";

        //WSDL endpoint for Gateway Service
        public static string SoapUrl = Environment.GetEnvironmentVariable("ENGAGE_SOAP_URL") ?? "https://mobile.fabrikam.example/CONTOSO/PortalGateway.svc";

        //Sales Payments Gateway
        public static string QuickPayGateWayURL = Environment.GetEnvironmentVariable("ENGAGE_QUICKPAY_URL") ?? "https://oss.contoso.example/DesktopModules/Agility.Payments.RENREBEX/MobilePaymentHandler.ashx";

        //Web image and configuration storage
        public static string BaseUrl = "https://mobile.fabrikam.example/CONTOSO/";
        /// <summary>
        /// Port number kept separately from BaseUrl, which is itself an https address.
        /// </summary>
        public static int BaseUrlPort = 443;

        //Simple regex check for enough to match almost everything.  Better to regex properly after a succesful match 
        public static string EmailRegex = @"^(?:[_a-zA-Z0-9-]+(\.[_a-zA-Z0-9-]+)*@[a-zA-Z0-9-]+(\.[a-zA-Z0-9-]+)*(\.[a-zA-Z]{2,4}))$";

        public static uint AnimationSpeed = 300;
        /// <summary>
        /// Only the number is given here. Its unit comes from whatever reads it.
        /// </summary>
        public static int ToastTimeSpan = 5;
        public static int UploadedImageMaxWidth = 1024;
        public static int UploadedImageMaxHeight = 1024;

        //Sets the language of the app
        public static CultureInfo EnforcedCulture = new CultureInfo("en-GB"); 
        public static int PINMinutesToLockout = 1;
        public static int ServiceCheckTimeout = 30;

        //Sets the number of retry attempts for a failed service call 
        public static int ApiCallRetryCount = 3;

		public static string AppLogSec = "AppCenter"; 

        //Application key names
        public class Keys
        {
            //GCM Sender from Google. 
            public static readonly string GCMSenderId = "YOUR_GCM_SENDER_ID";

            //App Center keys
            public static readonly string AndroidAppCenterKey = "YOUR_ANDROID_APPCENTER_KEY";
            public static readonly string iOSAppCenterKey = "YOUR_IOS_APPCENTER_KEY";
        };

        //Lookups codes from the LOOKUPTABLE secton 
        public class LookupCodes
        {
            public static readonly string State = "MOBSTATE"; 
			public static readonly string PrefLanguage = "PREFLANG";
            public static readonly string Enquiry = "SERVREQ";
            public static readonly string MobileLanguage = "MOBILELANG";
        };

        /// <summary>
        ///     Contains an array of supported culture locales 
        /// </summary>
        public static Dictionary<string, CultureInfo> AppSupportedLanguages = new Dictionary<string, CultureInfo>() {
            { "en", EnforcedCulture },
            { "ar", new CultureInfo("ar-AE") }
        };
    }
}
