/*
 * Holds Apple Pay merchant settings and gateway values as static fields. Some are fixed in code
 * and some are read from the application's appSettings the first time the class is used.
 */
using System.Web;
using System.Configuration;

namespace MobileApp.PayeezyModel
{
    public class Constant
    {
        public Constant()
        {
        }
        public static string MerchantId = "APPLE_MERCHANT_ID_PLACEHOLDER";
        public static string DisplayName = "SamplePay";

        public static string MerchantThumbprint = "";
        /// <summary>
        /// An AppSettings lookup returns null for a missing key, and ToString on null throws. A
        /// missing CertificateFileName, Password, APIKey, APISecret, token or PayeezyServiceURL
        /// therefore makes the first use of Constant fail with a TypeInitializationException.
        /// </summary>
        public static string CertificateFileName = ConfigurationManager.AppSettings["CertificateFileName"].ToString();
        public static string Password = ConfigurationManager.AppSettings["Password"].ToString();

        public static string APIKey = ConfigurationManager.AppSettings["APIKey"].ToString();
        public static string APISecret = ConfigurationManager.AppSettings["APISecret"].ToString();

        public static string token = ConfigurationManager.AppSettings["token"].ToString();
        /// <summary>
        /// These fields are public static and not readonly, so any assignment changes them for the
        /// whole process.
        /// </summary>
        public static string purchase = "purchase";
        public static string authorize = "authorize";
        public static string merchantIdentifier = "APPLE_MERCHANT_IDENTIFIER_PLACEHOLDER";
        public static string merchant_ref = "Astonishing-Sale";
        public static string threeDS = "3ds";
        public static string type = "A";
        public static string special_payment = "B";//P for Physical Transaction
        public static string PayeezyServiceURL = ConfigurationManager.AppSettings["PayeezyServiceURL"].ToString();

    }
}
