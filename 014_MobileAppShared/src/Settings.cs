using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using MobileApp.Shared.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using Xamarin.Essentials;

namespace MobileApp.Shared
{
    public class Settings
    {
        private static Config _companySpecific;
        private static Config _common;
        private static IDictionary<string, string> _namedColours = new Dictionary<string, string>();
        private static string fullyQualifiedAssembly = AppInfo.Name;
        private static IDictionary<string, XElement> configCache = new Dictionary<string, XElement>();

        public static string CompanyName
        {
            get
            {
                if (IsCYVETO)
                {
                    return "Northbrook Water";
                }
                else if (IsCAM)
                {
                    return "Eastfen Water";
                }
                else
                {
                    throw new NotSupportedException("CompanyName");
                }
            }
        }

        public static Company CompanyNameForApi
        {
            get
            {
                if (IsCYVETO)
                {
                    return Company.CYVETO;
                }
                else if (IsCAM)
                {
                    return Company.CAM;
                }
                else
                {
                    return Company.Unknown;
                }
            }
        }

        public static string CompanyNameAbbreviation
        {
            get
            {
                if (IsCYVETO)
                {
                    return "CYVETO";
                }
                else if (IsCAM)
                {
                    return "CAM";
                }
                else
                {
                    return "CYVETO";
                }
            }
        }

        public static bool IsAndroid => DeviceInfo.Platform == DevicePlatform.Android;
        public static bool IsIOS => DeviceInfo.Platform == DevicePlatform.iOS;

        private static bool? isCYVETO;
        public static bool IsCYVETO
        {
            get
            {
                if (!isCYVETO.HasValue)
                {
                    isCYVETO = fullyQualifiedAssembly.Contains("CYVETO") || fullyQualifiedAssembly.Contains("Northbrook");
                }

                return isCYVETO.Value;
            }
        }

        private static bool? isCAM;
        public static bool IsCAM
        {
            get
            {
                if (!isCAM.HasValue)
                {
                    isCAM = fullyQualifiedAssembly.Contains("CAM") || fullyQualifiedAssembly.Contains("Eastfen");
                }

                return isCAM.Value;
            }
        }

        public static Colours Colours => CompanySpecific.Colours;
        public static Models.Common Common => CommonConfig.Common;
        public static Api Api => CommonConfig.Api;

        private static Config CompanySpecific
        {
            get
            {
                if (_companySpecific == null)
                {
                    var ser = new XmlSerializer(typeof(Config));
                    var selfAssmebly = typeof(Settings);
                    var resourceName = $"{selfAssmebly.Assembly.GetName().Name}.AppConfig.{GetConfigName()}.{CompanyNameAbbreviation}.xml";

                    using (var stream = selfAssmebly.Assembly.GetManifestResourceStream(resourceName))
                    {
                        _companySpecific = ser.Deserialize(stream) as Config;
                    }

                    if(!_namedColours.Any())
                    {
                        var _ = CommonConfig.NamedColours;
                    }

                    // translate named colours into hex values before the project starts to use them (eg, when you set container.BindingContext = Settings.Colours;)
                    foreach (var item in Colours.GetType().GetProperties())
                    {
                        var value = item.GetValue(Colours, null).ToString();
                        if (!value.Contains("#"))
                        {
                            var match = _namedColours.FirstOrDefault(x => x.Key.Equals(value.Replace(" ", string.Empty), StringComparison.InvariantCultureIgnoreCase)).Value;
                            if (match == null)
                            {
                                throw new ApplicationException($"Named Colour '{value}' not in config");
                            }
                            item.SetValue(Colours, match);
                        }
                    }
                }

                return _companySpecific;
            }
        }

        private static string GetConfigName()
        {
            bool isDebug = false;
            bool isInternal = false;
            bool isExternalTesting = false;
            bool isExternalProd = false;

#if DEBUG
            isDebug = true;
#endif

#if INTERNAL
            isInternal = true;
#endif

#if EXTERNALTESTING
            isExternalTesting = true;
#endif

#if RELEASE
            isExternalProd = true;
#endif

            return isDebug ?
                "Debug" :
                isInternal ?
                    "Internal" :
                    isExternalTesting ?
                        "ExternalTesting" :
                        isExternalProd ?
                            "ExternalProd" :
                            "Release";
        }

        private static Config CommonConfig
        {
            get
            {
                if (_common == null)
                {
                    var ser = new XmlSerializer(typeof(Config));
                    var selfAssmebly = typeof(Settings);
                    var resourceName = $"{selfAssmebly.Assembly.GetName().Name}.AppConfig.{GetConfigName()}.xml";

                    using (var stream = selfAssmebly.Assembly.GetManifestResourceStream(resourceName))
                    {
                        _common = ser.Deserialize(stream) as Config;
                    }
                    // A host can point the app at another API server.
                    _common.Api.UriBase = Environment.GetEnvironmentVariable("CYVETO_API_URI_BASE") ?? _common.Api.UriBase;

                    // add all of the app's named colours first so they can be overridden if necessary
                    foreach (var prop in typeof(NamedColours).GetProperties())
                    {
                        if (!_namedColours.ContainsKey(prop.Name))
                        {
                            _namedColours.Add(prop.Name, prop.GetValue(_common.NamedColours)?.ToString());
                        }
                    }
                    
                    MergeCompanySpecificOverCommon();
                }

                return _common;
            }
        }

        /// <summary>
        /// because of javascript side effects etc, we need to use HTML form with post, which can't be modified through config files
        /// </summary>
        /// <returns>HTML</returns>
        protected internal static string GetMakePaymentPostHtml()
        {
            var selfAssmebly = typeof(Settings);
            var resourceName = $"{selfAssmebly.Assembly.GetName().Name}.MakePaymentPost.html";
            using (var stream = selfAssmebly.Assembly.GetManifestResourceStream(resourceName))
            using (var streamReader = new System.IO.StreamReader(stream))
            {
                return streamReader.ReadToEnd();
            }
        }

        private static void MergeCompanySpecificOverCommon()
        {
            // Api
            _common.Api.ClientId                    = CompanySpecific.Api.ClientId;
            _common.Api.ClientSecret                = CompanySpecific.Api.ClientSecret;

            // Common
            // A host can point the app's web pages (payment, pay now, sign-out, My Account, the privacy policy, the terms,
            // report a leak) at another site.
            var website = Environment.GetEnvironmentVariable("CYVETO_WEBSITE_URI");
            _common.Common.Website                  = website ?? CompanySpecific.Common.Website;
            _common.Common.BroucherWebsite          = website ?? CompanySpecific.Common.BroucherWebsite;
            _common.Common.ReportALeakUri           = website == null ? CompanySpecific.Common.ReportALeakUri
                : CompanySpecific.Common.ReportALeakUri.Replace(CompanySpecific.Common.BroucherWebsite, website);
            _common.Common.PayNowPath               = CompanySpecific.Common.PayNowPath;
            _common.Common.HelpAandAdvicePath       = CompanySpecific.Common.HelpAandAdvicePath;
            _common.Common.MakePaymentUri           = CompanySpecific.Common.MakePaymentUri;
            _common.Common.MyAccountSignOutUri      = CompanySpecific.Common.MyAccountSignOutUri;
            _common.Common.Facebook                 = CompanySpecific.Common.Facebook;
            _common.Common.Twitter                  = CompanySpecific.Common.Twitter;
        }
    }
}
