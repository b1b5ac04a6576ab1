/*
 * Builds the endpoint URLs and JSON request bodies the app sends to its backend, selected by a
 * CallKind value. Picture links come from one sizing routine that scales the requested dimensions
 * by a screen density and writes them into a crop query. Thin wrappers cover the width-only,
 * height-only and full-size cases. BuildCallUrl and BuildCallPostContent are meant to be called
 * with the same CallKind and parameter array: one gives the address and the other the payload.
 * Most payload branches take a request object from the caller, stamp device and version data onto
 * it through FillCommonPropertiesInRequest, and serialize it with Json.NET. Account token and
 * roles, demo credentials and device data are read from shared static settings each time a call is
 * built.
 */
using System;
using System.Globalization;
using MobileApp.Common;

using MobileApp.Common.Enums;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Ui.Helper;
using MobileApp.Specific.Common;
using WelvaVan.DataObjects;
using Newtonsoft.Json;
using MobileApp.DataObjects.App;
using WelvaVan.DataObjects.Business;

namespace MobileApp.Logic.Service
{
    /// <summary>
    /// Static object to build URLs and data for Api calls
    /// </summary>
    public static class ExternalApi
    {
        /// <summary>
        /// Computed once, when the class is first used, and then shared by every call. It holds
        /// whichever of the three strings UiHelper.DeviceOnPlatform returns. The same text is
        /// placed as-is into query strings and is parsed with Convert.ToInt32 for request bodies,
        /// so it must stay a plain integer string or those conversions throw FormatException.
        /// </summary>
        private static readonly string deviceType = UiHelper.DeviceOnPlatform("1", "2", "3");
        /// <summary>
        /// Sentinel meaning "no constraint" on a picture dimension. A width or height equal to it
        /// is never multiplied by density and is sent as an empty query value. The same -1 is the
        /// default for forceDensity, where it means "derive the density from the screen".
        /// </summary>
        public const int FullSize = -1;

        #region URIs

        /// <summary>
        /// Full-size link: both dimensions are FullSize, so the crop query carries empty width and
        /// height values and no density is applied to any number.
        /// </summary>
        public static string PictureAbsolutePath(string pictureRelativePath)
        {
            return PictureAbsolutePathCropWidthHeight(pictureRelativePath, FullSize, FullSize);
        }

        /// <summary>
        /// Constrains only the width; the height stays FullSize. Passing forceDensity replaces the
        /// computed multiplier, so width 100 with forceDensity 2 gives width=200 in the query.
        /// </summary>
        public static string PictureAbsolutePathCropWidth(string pictureRelativePath, int width, float forceDensity = -1)
        {
            return PictureAbsolutePathCropWidthHeight(pictureRelativePath, width, FullSize, forceDensity);
        }

        /// <summary>
        /// Mirrors the width variant: the height is scaled and the width is sent empty. If no
        /// density is forced, a height below 150 still triggers the small-picture density boost.
        /// </summary>
        public static string PictureAbsolutePathCropHeight(string pictureRelativePath, int height, float forceDensity = -1)
        {
            return PictureAbsolutePathCropWidthHeight(pictureRelativePath, FullSize, height, forceDensity);
        }

        /// <summary>
        /// Turns a relative media path and a target size into an absolute URL. Sizes are given in
        /// units that a density factor converts to pixels before they go into the query. For
        /// example, a 100-unit width on a screen of density 2 takes the small-size boost to density
        /// 4 and asks for 400 pixels. SVG files get a direct link under the media root. Everything
        /// else gets a crop endpoint under the French base URI, whatever the app language.
        /// </summary>
        public static string PictureAbsolutePathCropWidthHeight(string pictureRelativePath, int width, int height, float forceDensity = -1)
        {
            string result;
            // A null path skips the SVG test and falls through to the crop branch, where
            // string.Format writes the null as an empty picturePath. The suffix test ignores case,
            // so ".svg" and ".Svg" both match.
            if (pictureRelativePath != null && pictureRelativePath.ToUpperInvariant().EndsWith(".SVG", StringComparison.OrdinalIgnoreCase))
            {
                // SVG cannot be resized or targetted for specific width and height. Return raw path
                result = string.Format("{0}/{1}", LogicConstants.ApiRootForMedia, pictureRelativePath);
            }
            else
            {
                // Multiplier from requested units to requested pixels, used for both dimensions.
                float density;
                // Any value above -1, including 0, is used directly and skips both the small-size
                // boost and the cap of 3 below.
                if (forceDensity > -1)
                {
                    density = forceDensity;
                }
                else
                {
                    // Two steps, 
                    //  - if the size is very small, we can use greater density, 
                    //  - if density is already high (3.0 or more), do not use it
                    //
                    density = UiHelper.Density;
                    // && binds tighter than ||, so this reads as (width given and below 150) or
                    // (height given and below 150). The FullSize guards matter because -1 would
                    // otherwise always count as small. One small side is enough: width 400 with
                    // height 100 still takes the boost.
                    if (width != FullSize && width < 150 || height != FullSize && height < 150)
                    {
                        // Small pictures get double the screen density, kept between 4 and 8.
                        // Density 1.5 doubles to 3 and is raised to 4; 2.75 gives 5.5; 5 gives 10
                        // and is cut to 8. Unlike the else branch, this path can exceed 3.
                        density = Math.Min(Math.Max(density * 2, 4), 8);
                    }
                    else
                    {
                        // Larger pictures use the device density but never more than 3. On a
                        // screen of density 3.5, a 300-unit width becomes 900 pixels rather than
                        // 1050.
                        density = Math.Min(density, 3);
                    }
                }

                // Only a given dimension is scaled; FullSize passes through unchanged so the
                // branches below can still tell it apart. Math.Round rounds halves to even by
                // default: height 25 with forced density 2.5 gives 62.5, which becomes 62, while
                // 27 × 2.5 = 67.5 becomes 68.
                var multipliedWidth = width == FullSize ? FullSize : Convert.ToInt32(Math.Round(width * density));
                var multipliedHeight = height == FullSize ? FullSize : Convert.ToInt32(Math.Round(height * density));
                // The four branches cover every mix of given and omitted dimensions. An omitted
                // dimension is still sent as an empty value, so the query always has picturePath,
                // width and height keys.
                if (multipliedWidth != FullSize && multipliedHeight != FullSize)
                {
                    // The string from LogicConstants.BaseUri is used as the composite format, and
                    // the crop path fills its placeholder. The language is fixed to French here
                    // instead of coming from a caller argument.
                    result = string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(Language.French),
                        string.Format(CultureInfo.InvariantCulture, "Helper/CropPicture/?picturePath={0}&width={1}&height={2}",
                            pictureRelativePath, multipliedWidth, multipliedHeight));
                }
                else if (multipliedWidth != FullSize)
                {
                    // Width only: the height key is present with no value.
                    result = string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(Language.French),
                        string.Format(CultureInfo.InvariantCulture, "Helper/CropPicture/?picturePath={0}&width={1}&height=",
                            pictureRelativePath, multipliedWidth));
                }
                else if (multipliedHeight != FullSize)
                {
                    // Height only: the width key is present with no value.
                    result = string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(Language.French),
                        string.Format(CultureInfo.InvariantCulture, "Helper/CropPicture/?picturePath={0}&width=&height={1}",
                            pictureRelativePath, multipliedHeight));
                }
                else
                {
                    // Both dimensions are FullSize, so the density worked out above has no effect
                    // and the query carries only the path.
                    result = string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(Language.French),
                        string.Format(CultureInfo.InvariantCulture, "Helper/CropPicture/?picturePath={0}&width=&height=",
                            pictureRelativePath));
                }
            }
            return result;
        }

        /// <summary>
        /// The build call URL.
        /// </summary>
        /// <param name="callKind">
        /// Kind of call to perform
        /// </param>
        /// <param name="language">
        /// Language of the site (for persistence)
        /// </param>
        /// <param name="parameters">
        /// Parameters of the call
        /// </param>
        /// <returns>
        /// URL made of the root and the additional uri
        /// </returns>
        public static string BuildCallUrl(CallKind callKind, Language language, params object[] parameters)
        {
            // Check on parameters
            if (parameters == null)
            {
                // A params array is not null when the method is called with an argument list, even
                // an empty one, so this only fires when null is passed explicitly. An empty array
                // passes this check; the cases that read parameters[0] then throw
                // IndexOutOfRangeException.
                throw new ArgumentNullException(nameof(parameters));
            }

            // Each case maps one CallKind to a path under one root: BaseUri, BaseUriV2,
            // ObvaDexSpecificUri or the media root. Query values come either from static app and
            // account data or from parameters[0]. The ObvaDex and PrinoVex kinds return a bare
            // path and send their data in the body built by BuildCallPostContent.
            switch (callKind)
            {
                // Roles are joined with ';' when both the account and its role list exist;
                // otherwise they stay null. The token and the roles are appended only when
                // present, so a user with no account sends only id, version, deviceType and
                // installedApplicationVersion. An empty role list joins to "" and is left out as
                // well.
                case CallKind.DataVersion:
                    // PARAMETERS - None

                    var roles = Settings.Account != null && Settings.Account.Roles != null ? string.Join(";", Settings.Account?.Roles) : null;

                    // Demo builds request a fixed HashDemo path with no query at all. Other builds
                    // identify themselves by LogicConstants.MobileApplicationId and
                    // VersionDecimal, both formatted with the invariant culture so a fractional
                    // version keeps a '.' rather than a locale comma.
                    return LogicHelper.IsDemoApplication 
                        ? string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language), "App/HashDemo")
                        : string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language),
                            "App/Hash?" +
                            "id=" + LogicConstants.MobileApplicationId.ToString(CultureInfo.InvariantCulture) +
                            "&version=" + LogicConstants.VersionDecimal.ToString(CultureInfo.InvariantCulture) +
                            "&deviceType=" + deviceType +
                            (Settings.Account?.Token == null ? "" : "&token=" + Settings.Account?.Token) +
                            (string.IsNullOrEmpty(roles) ? "" : "&roles=" + roles) +
                            "&installedApplicationVersion=" + UiHelper.InstalledApplicationVersion);

                // The app listings send only the device type in the query.
                case CallKind.AllApps:
                    // PARAMETERS - None
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language),
                        "App/GetAllApps?" +
                        "deviceType=" + deviceType);

                case CallKind.AllDemoApps:
                    // PARAMETERS - None
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language),
                        "App/GetDemoApps?" +
                        "deviceType=" + deviceType);

                // Notification creation, form sending and the two app fetches below return a bare
                // path; their payloads come from the matching case in BuildCallPostContent.
                case CallKind.CreateNotification:
                    // PARAMETERS - None
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language),
                        "Helper/CreateNotification");

                case CallKind.DownloadPicture:
                    // parameters[0] must be an ImageDownloadRequest. The "as" cast yields null for
                    // any other object, and the member access on the next line then throws
                    // NullReferenceException. Its Width and Height go through the same density
                    // scaling as the picture helpers above, with no forced density.
                    var imageDownloadRequest = parameters[0] as ImageDownloadRequest;
                    return PictureAbsolutePathCropWidthHeight(imageDownloadRequest.FileName, imageDownloadRequest.Width, imageDownloadRequest.Height);

                case CallKind.DownloadSound:
                    // parameters[0] is written after the media root, giving the same link shape as
                    // the SVG branch above.
                    return string.Format("{0}/{1}", LogicConstants.ApiRootForMedia, parameters[0]);

                // Videos go through a server helper under the French base URI, with parameters[0]
                // as the videoPath value.
                case CallKind.DownloadVideo:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(Language.French), string.Format(CultureInfo.InvariantCulture, "Helper/Video/?videoPath={0}", parameters[0]));
                case CallKind.SendForm:
                    // PARAMETERS - None
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language), "Helper/SendForm");

                // Both app fetches use the BaseUriV2 root; the caller's identity travels in the
                // POST body, not in the URL.
                case CallKind.GetDemoApp:
                    // PARAMETERS - None
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUriV2(language),
                        "App/GetDemo");

                case CallKind.GetApp:
                    // PARAMETERS - None
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUriV2(language),
                        "App/Get");
                // parameters[0] becomes the route id through interpolation, before the outer
                // Format inserts the path into the base URI.
                case CallKind.GetMapRoute:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUriV2(language),
                        $"Helper/GetMapRoute?id={parameters[0]}");

                // Identifies the app by SpecificCommonConstants.CurrentApplicationId, while
                // DataVersion and GetApp use LogicConstants.MobileApplicationId. Both this query
                // and the DataVersion query carry the same VersionDecimal.
                case CallKind.GetAvailableLinkablePages:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUriV2(language),
                        "Helper/GetAvailableLinkablePages?mobileApplicationId=" + SpecificCommonConstants.CurrentApplicationId.ToString(CultureInfo.InvariantCulture) + "&version=" + LogicConstants.VersionDecimal.ToString(CultureInfo.InvariantCulture));

                // Each ObvaDex kind maps to a fixed controller/action path under
                // ObvaDexSpecificUri for the requested language; its body is built in
                // BuildCallPostContent from a typed request.
                case CallKind.ObvaDexGlobalConfiguration:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "General/GlobalConfiguration");

                case CallKind.ObvaDexWorkTimeListByYear:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "WorkTime/ListByYear");

                case CallKind.ObvaDexWorkTimeListByMonth:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "WorkTime/ListByMonth");

                case CallKind.ObvaDexWorkTimeListByWeek:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "WorkTime/ListByWeek");

                case CallKind.ObvaDexWorkTimeByDay:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "WorkTime/ByDay");

                case CallKind.ObvaDexWorkTimeModify:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "WorkTime/Modify");

                case CallKind.ObvaDexModifyExpense:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "WorkTime/ModifyExpense");

                case CallKind.ObvaDexPlanificationProjectList:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Planification/ProjectsList");

                case CallKind.ObvaDexProjectDetail:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Planification/ProjectInfo");

                case CallKind.ObvaDexValidationEmployees:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Validation/EmployeesForValidation");

                case CallKind.ObvaDexValidationDays:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Validation/DaysEntriesForEmployee");

                case CallKind.ObvaDexValidationDay:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Validation/ValidationDayChange");

                case CallKind.ObvaDexValidationDaysEntriesForCheckRequest:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Validation/DaysEntriesForEmployeeForCheck");

                case CallKind.ObvaDexValidationAgain:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Validation/ValidationAgain");

                case CallKind.ObvaDexValidationProjectsForPm:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Validation/ProjectsForProjectManager");

                case CallKind.ObvaDexProjectsForFurniture:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Furniture/ProjectsForFurnitures");

                case CallKind.ObvaDexFurnitureForProject:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Furniture/FurnituresForProject");

                case CallKind.ObvaDexChangeFurnitureForProject:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Furniture/ChangeFurnitureForProject");

                case CallKind.ObvaDexModifyTravelTime:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "WorkTime/ModifyTravelTime");

                case CallKind.ObvaDexCreateOrModifyProject:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Planification/CreateOrModifyProject");

                case CallKind.ObvaDexSaveCreateOrModifyProject:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Planification/SaveCreateOrModifyProject");

                case CallKind.ObvaDexGeoLocalization:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Helper/Geolocalization");

                case CallKind.ObvaDexCopyDay:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "WorkTime/CopyDay");

                case CallKind.ObvaDexTimeClockParameters:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "TimeClock/Parameters");

                case CallKind.ObvaDexTimeClockServerTime:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "TimeClock/ServerTime");

                case CallKind.ObvaDexIsDateToday:
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Helper/IsDateToday");

                case CallKind.PrinoVexScanId:
                    // The identity scan goes to the customer's own API, as the work-time calls do.
                    return string.Format(CultureInfo.InvariantCulture, LogicConstants.ObvaDexSpecificUri(language), "Helper/ScanId");

                // A kind with no case here returns an empty string instead of throwing, so the
                // caller gets no address for it.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the JSON body for the same CallKind that is passed to BuildCallUrl. Request
        /// objects supplied by the caller are changed in place before serialization, so afterwards
        /// the caller's instance holds the stamped application and device fields. Returns an empty
        /// string for kinds without a case, and when the expected request in parameters[0] is null
        /// or of another type.
        /// </summary>
        public static string BuildCallPostContent(CallKind callKind, Language language, params object[] parameters)
        {
            // Check on parameters
            if (parameters == null)
            {
                // Only an explicit null array fails here. An empty array reaches the cases and
                // fails wherever parameters[0] is read; GetDemoApp and GetApp read no parameters.
                throw new ArgumentNullException(nameof(parameters));
            }

            switch (callKind)
            {
                // Expects the device id in parameters[0] and the device name in parameters[1].
                // ToString on a null entry throws, and fewer than two entries throws
                // IndexOutOfRangeException. Both values are percent-escaped with
                // Uri.EscapeDataString, so "My Phone" is sent as "My%20Phone". Demo credentials
                // are read from Settings.
                case CallKind.DataVersion:
                    return JsonConvert.SerializeObject(new MobileAppDemoRequest
                    {
                        ApplicationId = Settings.DemoApplicationId,
                        ApplicationVersion = LogicConstants.VersionDecimal,
                        UserName = Settings.DemoUserName,
                        Password = Settings.DemoUserPassword,
                        DeviceId = Uri.EscapeDataString(parameters[0 /* Name: DeviceId */].ToString()),
                        DeviceName = Uri.EscapeDataString(parameters[1 /* Name: DeviceName */].ToString()),
                        DeviceType = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture),
                        Token = Settings.Account?.Token,
                        Roles = Settings.Account != null && Settings.Account.Roles != null ? string.Join(";", Settings.Account?.Roles) : null
                    });

                // The caller's request is completed here with the app id and version. The version
                // is cast to int, which drops any fraction, so a version of 3.7 is sent as 3.
                case CallKind.CreateNotification:
                    var createNotificationRequest = parameters[0 /* Name: CreateNotificationRequest */] as CreateNotificationRequest;
                    if (createNotificationRequest != null)
                    {
                        createNotificationRequest.MobileApplicationId = Specific.Common.SpecificCommonConstants.CurrentApplicationId;
                        createNotificationRequest.Version = (int)LogicConstants.VersionDecimal;
                        return JsonConvert.SerializeObject(createNotificationRequest);
                    }
                    else
                    {
                        return string.Empty;
                    }

                // Fills application, device and language fields on the caller's form request.
                // DeviceKind joins the parsed device type and UiHelper.DeviceSubtype with " - ".
                // Language comes from the method's language argument through GetApiParameter.
                case CallKind.SendForm:
                    var sendFormRequest = parameters[0 /* Name: SendFormRequest */] as SendFormRequest;
                    if (sendFormRequest != null)
                    {
                        sendFormRequest.ApplicationId = SpecificCommonConstants.CurrentApplicationId;
                        sendFormRequest.ApplicationVersion = LogicConstants.VersionDecimal;
                        sendFormRequest.DeviceName = UiHelper.DeviceName;
                        sendFormRequest.DeviceType = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture);
                        sendFormRequest.DeviceKind = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture) + " - " + UiHelper.DeviceSubtype;
                        sendFormRequest.Language = language.GetApiParameter();
                        return JsonConvert.SerializeObject(sendFormRequest);
                    }
                    else
                    {
                        return string.Empty;
                    }

                // Built entirely from Settings and constants, so parameters are not read. Roles
                // are joined into one ';'-separated string, the same way as in the DataVersion
                // URL.
                case CallKind.GetDemoApp:
                    var getDemoAppRequest = new GetDemoAppRequest
                    {
                        ApplicationId = Settings.DemoApplicationId,
                        ApplicationVersion = LogicConstants.VersionDecimal,
                        UserName = Settings.DemoUserName,
                        Password = Settings.DemoUserPassword,
                        DeviceType = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture),
                        Token = Settings.Account?.Token,
                        Roles = Settings.Account != null && Settings.Account.Roles != null ? string.Join(";", Settings.Account?.Roles) : null,
                        InstalledApplicationVersion = UiHelper.InstalledApplicationVersion
                    };

                    if (getDemoAppRequest != null)
                    {
                        return JsonConvert.SerializeObject(getDemoAppRequest);
                    }
                    else
                    {
                        return string.Empty;
                    }

                // Unlike the demo request, Roles takes the account's roles as they are, without
                // joining. When there is no account, Token and Roles are both null. Id comes from
                // LogicConstants.MobileApplicationId.
                case CallKind.GetApp:
                    var getAppRequest = new GetAppRequest
                    {
                        Id = LogicConstants.MobileApplicationId,
                        Version = LogicConstants.VersionDecimal,
                        DeviceType = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture),
                        Token = Settings.Account?.Token,
                        Roles = Settings.Account?.Roles,
                        InstalledApplicationVersion = UiHelper.InstalledApplicationVersion
                    };

                    if (getAppRequest != null)
                    {
                        return JsonConvert.SerializeObject(getAppRequest);
                    }
                    else
                    {
                        return string.Empty;
                    }

                // This case and every following one share a shape: cast parameters[0] to the
                // expected request type, stamp the common device fields onto it, and serialize it.
                // A null entry, or one of another type, gives an empty body rather than an error.
                case CallKind.ObvaDexGlobalConfiguration:
                    var request1 = parameters[0] as GlobalConfigurationRequest;
                    if (request1 != null)
                    {
                        FillCommonPropertiesInRequest(request1);
                        return JsonConvert.SerializeObject(request1);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexWorkTimeListByYear:
                    var request2 = parameters[0] as WorkTimeListByYearRequest;
                    if (request2 != null)
                    {
                        FillCommonPropertiesInRequest(request2);
                        return JsonConvert.SerializeObject(request2);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexWorkTimeListByMonth:
                    var request3 = parameters[0] as WorkTimeListByMonthRequest;
                    if (request3 != null)
                    {
                        FillCommonPropertiesInRequest(request3);
                        return JsonConvert.SerializeObject(request3);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexWorkTimeListByWeek:
                    var request4 = parameters[0] as WorkTimeListByWeekRequest;
                    if (request4 != null)
                    {
                        FillCommonPropertiesInRequest(request4);
                        return JsonConvert.SerializeObject(request4);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexWorkTimeByDay:
                    var request5 = parameters[0] as WorkTimeByDayRequest;
                    if (request5 != null)
                    {
                        FillCommonPropertiesInRequest(request5);
                        return JsonConvert.SerializeObject(request5);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexWorkTimeModify:
                    var request6 = parameters[0] as WorkTimeModifyRequest;
                    if (request6 != null)
                    {
                        FillCommonPropertiesInRequest(request6);
                        return JsonConvert.SerializeObject(request6);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexModifyExpense:
                    var request7 = parameters[0] as ExpenseModifyRequest;
                    if (request7 != null)
                    {
                        FillCommonPropertiesInRequest(request7);
                        return JsonConvert.SerializeObject(request7);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexPlanificationProjectList:
                    var request8 = parameters[0] as ProjectListRequest;
                    if (request8 != null)
                    {
                        FillCommonPropertiesInRequest(request8);
                        return JsonConvert.SerializeObject(request8);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexProjectDetail:
                    var request9 = parameters[0] as ProjectInfoRequest;
                    if (request9 != null)
                    {
                        FillCommonPropertiesInRequest(request9);
                        return JsonConvert.SerializeObject(request9);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexValidationEmployees:
                    var request10 = parameters[0] as ValidationEmployeesRequest;
                    if (request10 != null)
                    {
                        FillCommonPropertiesInRequest(request10);
                        return JsonConvert.SerializeObject(request10);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexValidationDays:
                    var request11 = parameters[0] as ValidationDaysEntriesRequest;
                    if (request11 != null)
                    {
                        FillCommonPropertiesInRequest(request11);
                        return JsonConvert.SerializeObject(request11);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexValidationDay:
                    var request12 = parameters[0] as ValidationDayChangeRequest;
                    if (request12 != null)
                    {
                        FillCommonPropertiesInRequest(request12);
                        return JsonConvert.SerializeObject(request12);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexValidationDaysEntriesForCheckRequest:
                    var request13 = parameters[0] as ValidationDaysEntriesForCheckRequest;
                    if (request13 != null)
                    {
                        FillCommonPropertiesInRequest(request13);
                        return JsonConvert.SerializeObject(request13);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexValidationAgain:
                    var request14 = parameters[0] as ValidationAgainRequest;
                    if (request14 != null)
                    {
                        FillCommonPropertiesInRequest(request14);
                        return JsonConvert.SerializeObject(request14);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexValidationProjectsForPm:
                    var request15 = parameters[0] as ValidationProjectsForPmRequest;
                    if (request15 != null)
                    {
                        FillCommonPropertiesInRequest(request15);
                        return JsonConvert.SerializeObject(request15);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexProjectsForFurniture:
                    var request16 = parameters[0] as ProjectsForFurnitureRequest;
                    if (request16 != null)
                    {
                        FillCommonPropertiesInRequest(request16);
                        return JsonConvert.SerializeObject(request16);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexFurnitureForProject:
                    var request17 = parameters[0] as FurnitureForProjectRequest;
                    if (request17 != null)
                    {
                        FillCommonPropertiesInRequest(request17);
                        return JsonConvert.SerializeObject(request17);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexChangeFurnitureForProject:
                    var request18 = parameters[0] as FurnitureForProjectChangeRequest;
                    if (request18 != null)
                    {
                        FillCommonPropertiesInRequest(request18);
                        return JsonConvert.SerializeObject(request18);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexModifyTravelTime:
                    var request19 = parameters[0] as TravelTimeModifyRequest;
                    if (request19 != null)
                    {
                        FillCommonPropertiesInRequest(request19);
                        return JsonConvert.SerializeObject(request19);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexCreateOrModifyProject:
                    var request20 = parameters[0] as ProjectCreateOrModifyRequest;
                    if (request20 != null)
                    {
                        FillCommonPropertiesInRequest(request20);
                        return JsonConvert.SerializeObject(request20);
                    }
                    else
                    {
                        return string.Empty;
                    }

                // Uses the same ProjectCreateOrModifyRequest type as the previous case; only the
                // URL from BuildCallUrl tells the two calls apart.
                case CallKind.ObvaDexSaveCreateOrModifyProject:
                    var request21 = parameters[0] as ProjectCreateOrModifyRequest;
                    if (request21 != null)
                    {
                        FillCommonPropertiesInRequest(request21);
                        return JsonConvert.SerializeObject(request21);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexGeoLocalization:
                    var request22 = parameters[0] as GeolocalizationRequest;
                    if (request22 != null)
                    {
                        FillCommonPropertiesInRequest(request22);
                        return JsonConvert.SerializeObject(request22);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexCopyDay:
                    var request23 = parameters[0] as WorkTimeCopyDayRequest;
                    if (request23 != null)
                    {
                        FillCommonPropertiesInRequest(request23);
                        return JsonConvert.SerializeObject(request23);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexTimeClockParameters:
                    var request24 = parameters[0] as TimeClockParametersRequest;
                    if (request24 != null)
                    {
                        FillCommonPropertiesInRequest(request24);
                        return JsonConvert.SerializeObject(request24);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexTimeClockServerTime:
                    var request25 = parameters[0] as TimeClockServerTimeRequest;
                    if (request25 != null)
                    {
                        FillCommonPropertiesInRequest(request25);
                        return JsonConvert.SerializeObject(request25);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case CallKind.ObvaDexIsDateToday:
                    var request26 = parameters[0] as IsDateTodayRequest;
                    if (request26 != null)
                    {
                        FillCommonPropertiesInRequest(request26);
                        return JsonConvert.SerializeObject(request26);
                    }
                    else
                    {
                        return string.Empty;
                    }

                // The scan request is stamped with the same common fields as the ObvaDex requests
                // before serialization.
                case CallKind.PrinoVexScanId:
                    var request27 = parameters[0] as ScanIdRequest;
                    if (request27 != null)
                    {
                        FillCommonPropertiesInRequest(request27);
                        return JsonConvert.SerializeObject(request27);
                    }
                    else
                    {
                        return string.Empty;
                    }

                // Kinds with no case here, such as AllApps or DownloadPicture, fall through to an
                // empty string.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Stamps device identity, version and a per-call tracking number onto a RequestBase before
        /// it is serialized. The request must not be null; every caller in this file checks that
        /// first. ApplicationVersion here is the installed app version, not the
        /// LogicConstants.VersionDecimal used by the other requests. ApiVersion is set to 4 on
        /// every request.
        /// </summary>
        public static void FillCommonPropertiesInRequest(RequestBase request)
        {
            request.DeviceId = UiHelper.DeviceId;
            request.DeviceName = UiHelper.DeviceName;
            request.DeviceKind = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture) + " - " + UiHelper.DeviceSubtype;
            request.ApplicationVersion = UiHelper.InstalledApplicationVersion;
            request.ApiVersion = 4;
            // Unique number for the call
            var now = DateTime.Now;
            // Zero-based day of the year in local time: 1 January gives 0 and 31 December gives
            // 364, or 365 in a leap year, so it always fits the 3-digit pad.
            var numDays = (int)(now - new DateTime(now.Year, 1, 1)).TotalDays;
            // Seconds since local midnight, from 0 to 86399, which fits the 5-digit pad.
            var numSeconds = (now.Hour * 60 + now.Minute) * 60 + now.Second;
            var numMilliSeconds = now.Millisecond;
            var rand = new Random();
            // Random.Next(99) returns a value from 0 to 98, so the last two digits never reach 99.
            var randomMax99 = rand.Next(99);
            // Joins the four fixed-width parts into a 13-digit string. Example: 1 February at
            // 10:15:30.045 with random 7 gives day 31 → "031", seconds (10*60+15)*60+30 = 36930 →
            // "36930", milliseconds "045" and random "07". UniqueCall is then "0313693004507". The
            // year is not part of the value.
            request.UniqueCall = numDays.ToString(CultureInfo.InvariantCulture).PadLeft(3, '0')
                + numSeconds.ToString(CultureInfo.InvariantCulture).PadLeft(5, '0')
                + numMilliSeconds.ToString(CultureInfo.InvariantCulture).PadLeft(3, '0')
                + randomMax99.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
            // Writes the tracking number to the debug log, so the value sent with this request can
            // be found there afterwards.
            Logger.LogDebug("APICALL -> " + request.UniqueCall);
        }
        #endregion
    }
}
