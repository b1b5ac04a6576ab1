/*
 * Holds the per-customer configuration for this build as constants and a few computed or settable
 * static properties that the rest of the app reads. Most values are fixed. CurrentApplicationId,
 * GetCenterLogoName and AllowedDomainsNonHttps are recomputed on every read, and the last two are
 * derived from other members here. Changing HasSquareLaunchScreen or DefaultWebpage therefore
 * changes what those two return.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MobileApp.Logic;
using MobileApp.Helpers;

namespace MobileApp.Specific.Common
{
    public static class SpecificCommonConstants
    {
        /// <summary>
        /// Demo builds report the application chosen in Settings, read fresh on every access; all
        /// other builds report the fixed ApplicationId constant.
        /// </summary>
        public static int CurrentApplicationId
        {
            get
            {
                if (LogicHelper.IsDemoApplication)
                {
                    return Settings.CurrentDemoApplication;
                }
                return ApplicationId;
            }
        }

        public static Color CurrentApplicationBackgroundColor => Color.FromRgb(100, 77, 82);

        public const string ApplicationName = "ObvaDex";
        public const SpecificApplication Application = SpecificApplication.ObvaDex;

        public const string WindowsStoreMapServiceApplicationId = "";
        public const string WindowsStoreMapServiceAuthenticationToken = "";

        public const string DefaultWebpage = "http://www.vendor.example/";

        public const string GoogleSignInClientId = "";
        public const string GoogleSignInClientSecret = "";
        public const string FacebookClientId = "";

        /// <summary>
        /// Starts true only on Android; because it is settable and GetCenterLogoName reads it on
        /// each access, changing it later switches which logo name is returned.
        /// </summary>
        public static bool HasSquareLaunchScreen { get; set; } = Device.RuntimePlatform == Device.Android;

        public static bool UseGeniusScan { get; set; } = false;

        public static bool GeniusScanLicenceLoaded { get; set; } = false;

        public static string GetCenterLogoName
        {
            get
            {
                if (HasSquareLaunchScreen)
                {
                    return "logo_square";
                }
                return "logo";
            }
        }

        public const int ApplicationId = 75;
        public const int ApplicationVersion = 36;

        /// <summary>
        /// The customer's own font files (registered under their names without extension); none for this customer.
        /// </summary>
        public static IEnumerable<string> SpecificFonts => System.Array.Empty<string>();
        public const bool HasSpecificHomePage = false;

        public static List<string> AllowedDomainsNonHttps
        {
            get
            {
                List<string> allowedDomains = new List<string>() { "vendor.example", "vendorportal.example" };
                if (!string.IsNullOrEmpty(DefaultWebpage) && DefaultWebpage.StartsWith("http://"))
                {
                    string adHoc = DefaultWebpage.Substring("http://".Length);
                    if (adHoc.Contains("/"))
                    {
                        adHoc = adHoc.Substring(0, adHoc.IndexOf("/"));
                    }
                    allowedDomains.Add(adHoc);
                }

                return allowedDomains;
            }
        }

        public static string PaidAppApiKey { get; } = null;
    }
}
