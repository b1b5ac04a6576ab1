/*
 * Builds the server addresses and JSON request bodies for each CallKind the app sends.
 * BuildCallUrl maps a call kind and its parameters to a URL, using
 * PictureAbsolutePathCropWidthHeight for picture downloads. That method scales the requested size
 * by a capped screen density and points to a server crop endpoint. BuildCallPostContent serialises
 * the body for the kinds that post data, filling in application id, version, device type and
 * account token and roles. A call kind that has no case returns an empty string from both
 * builders.
 */
using MobileApp.Ui.Helpers;
using System.Globalization;
using MobileApp.Logic.Services;
using MobileApp.Specific.Common;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using Newtonsoft.Json;
using WelvaVan.DataObjects;

namespace MobileApp.Logic.Services;

public static class ExternalApi
{
	/// <summary>
	/// Device code sent to the server: "1" on Android and "2" on Apple, as the inline notes show;
	/// it is parsed back to int for the request bodies.
	/// </summary>
	private static string deviceType = UiHelper.DeviceOnPlatform("1" /* Android */, "2" /* Apple*/) /* Windows = 3*/;

	/// <summary>
	/// Full-size picture: both dimensions FullSize, so the crop URL carries empty width and height.
	/// </summary>
	public static string PictureAbsolutePath(string pictureRelativePath)
	{
		return PictureAbsolutePathCropWidthHeight(pictureRelativePath, -1, -1);
	}

	public static string PictureAbsolutePathCropWidth(string pictureRelativePath, int width, float forceDensity = -1)
	{
		return PictureAbsolutePathCropWidthHeight(pictureRelativePath, width, -1, forceDensity);
	}

	public static string PictureAbsolutePathCropHeight(string pictureRelativePath, int height, float forceDensity = -1)
	{
		return PictureAbsolutePathCropWidthHeight(pictureRelativePath, -1, height, forceDensity);
	}

	/// <summary>
	/// Sentinel for a dimension that isn't cropped; it is never scaled and appears as an empty
	/// query value.
	/// </summary>
	public const int FullSize = -1;

	/// <summary>
	/// Get picture at full size == Width = -1, Height = -1
	/// </summary>
	/// <param name="pictureRelativePath"></param>
	/// <param name="width"> The width to crop, then getting downsized to device size.
	///							-1 Max size, 
	/// </param>
	/// <param name="height"></param>
	/// <returns></returns>
	public static string PictureAbsolutePathCropWidthHeight(string pictureRelativePath, int width, int height, float forceDensity = -1)
	{
		string pictureAddress;

		// SVG files are vector images and are served straight from the media root, with no density
		// scaling or crop parameters. A null path skips this branch and goes to the crop URL.
		if (pictureRelativePath != null && pictureRelativePath.ToUpperInvariant().EndsWith(".SVG", StringComparison.OrdinalIgnoreCase))
		{
			pictureAddress = LogicConstants.ApiRootForMedia + "/" + pictureRelativePath;
		}
		else
		{
			float deviceRatio;

			// A forced density of zero or more replaces the screen density and skips the caps
			// below.
			if (forceDensity > -1)
			{
				deviceRatio = forceDensity;
			}
			else
			{
				deviceRatio = UiHelper.Density;

				// We calculate the maximum dpi we want to use
				if ((width != FullSize && width < 150) || (height != FullSize && height < 150))
				{
					// We use this for icons, the difference in tiny images between 4x and 8x is minimal
					deviceRatio = Math.Min(Math.Max(deviceRatio * 2, 4f), 8f);
				}
				else
				{
					deviceRatio = Math.Min(deviceRatio, 3);
				}
			}

			// Worked example: width 100 at density 2.75 becomes 5.5 × 100 = 550 pixels; width 300
			// at the same density becomes 2.75 × 300 = 825.
			var widthToCrop = width == FullSize
				? FullSize
				: Convert.ToInt32(Math.Round(width * deviceRatio));

			var heightToCrop = height == FullSize
				? FullSize
				: Convert.ToInt32(Math.Round(height * deviceRatio));

			if (widthToCrop != FullSize && heightToCrop != FullSize)
			{
				// BaseUri's result is used as a composite format string that receives the crop
				// path. Crop URLs always use the French base, whatever the current language.
				pictureAddress = string.Format(CultureInfo.InvariantCulture,
					LogicConstants.BaseUri(Language.French),
					string.Format(CultureInfo.InvariantCulture, "Helper/CropPicture/?picturePath={0}&width={1}&height={2}",
					pictureRelativePath, widthToCrop, heightToCrop));
			}
			else if (widthToCrop != FullSize)
			{
				pictureAddress = string.Format(CultureInfo.InvariantCulture,
					LogicConstants.BaseUri(Language.French),
					string.Format(CultureInfo.InvariantCulture, "Helper/CropPicture/?picturePath={0}&width={1}&height=",
					pictureRelativePath, widthToCrop));
			}
			else if (heightToCrop != FullSize)
			{
				pictureAddress = string.Format(CultureInfo.InvariantCulture,
					LogicConstants.BaseUri(Language.French),
					string.Format(CultureInfo.InvariantCulture, "Helper/CropPicture/?picturePath={0}&width=&height={1}",
					pictureRelativePath, heightToCrop));
			}
			else
			{
				pictureAddress = string.Format(CultureInfo.InvariantCulture,
					LogicConstants.BaseUri(Language.French),
					string.Format(CultureInfo.InvariantCulture, "Helper/CropPicture/?picturePath={0}&width=&height=",
					pictureRelativePath));
			}
		}

		return pictureAddress;
	}

	public static string BuildCallUrl(CallKind callKind, Language language, params object[] parameters)
	{
		// Parameters are read by position. DownloadPicture expects an ImageDownloadRequest first;
		// DownloadSound, DownloadVideo and GetMapRoute use the first value as a path or id.
		ArgumentNullException.ThrowIfNull(parameters, nameof(parameters));

		switch (callKind)
		{
			case CallKind.DataVersion:
				// The demo application asks a fixed endpoint with no query; otherwise the hash
				// request carries app id, version, device type, the installed version and, when
				// present, the token and the roles joined with ";".
				if (LogicHelper.IsDemoApplication)
				{
					return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language), "App/HashDemo");
				}
				var roles = Settings.Account == null || Settings.Account.Roles == null ? null : string.Join(";", Settings.Account?.Roles);

				// The app id and data version are those of the build (LogicConstants), as in the
				// request bodies below.
				var url = "App/Hash?" +
					$"id={LogicConstants.MobileApplicationId.ToString(CultureInfo.InvariantCulture)}&" +
					$"version={LogicConstants.VersionDecimal.ToString(CultureInfo.InvariantCulture)}&" +
					$"deviceType={deviceType}" +
					(Settings.Account?.Token == null ? string.Empty : $"&token={Settings.Account?.Token}") +
					(string.IsNullOrEmpty(roles) ? string.Empty : $"&roles={roles}") +
					$"&installedApplicationVersion={UiHelper.InstalledApplicationVersion}";

				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language), url);

			case CallKind.AllApps:
				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language), "App/GetAllApps?" +
					$"deviceType={deviceType}");

			case CallKind.AllDemoApps:
				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language), "App/GetDemoApps?" +
					$"deviceType={deviceType}");

			case CallKind.CreateNotification:
				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language), "Helper/CreateNotification");

			case CallKind.DownloadPicture:
				var imageRequest = parameters[0] as ImageDownloadRequest;
				return PictureAbsolutePathCropWidthHeight(imageRequest.FileName, imageRequest.Width, imageRequest.Height);

			case CallKind.DownloadSound:
				// Sounds come straight from the media root, like SVG pictures, with no server
				// helper.
				return $"{LogicConstants.ApiRootForMedia}/{parameters[0]}";

			case CallKind.DownloadVideo:
				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(Language.French), string.Format(CultureInfo.InvariantCulture, "Helper/Video/" +
					"?videoPath={0}", parameters[0]));

			case CallKind.SendForm:
				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUri(language), "Helper/SendForm");

			case CallKind.GetDemoApp:
				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUriV2(language), "App/GetDemo");

			case CallKind.GetApp:
				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUriV2(language), "App/Get");

			case CallKind.GetMapRoute:
				// The id is placed in the query as is, through its ToString, without escaping.
				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUriV2(language), $"Helper/GetMapRoute?id={parameters[0]}");

			case CallKind.GetAvailableLinkablePages:
				return string.Format(CultureInfo.InvariantCulture, LogicConstants.BaseUriV2(language), "Helper/GetAvailableLinkablePages" +
					$"?mobileApplicationId={SpecificCommonConstants.CurrentApplicationId.ToString(CultureInfo.InvariantCulture)}" +
					$"&version={LogicConstants.VersionDecimal.ToString(CultureInfo.InvariantCulture)}");
		}

		return string.Empty;
	}

	public static string BuildCallPostContent(CallKind callKind, Language language, params object[] parameters)
	{
		ArgumentNullException.ThrowIfNull(parameters, nameof(parameters));

		switch (callKind)
		{
			case CallKind.DataVersion:
				// The DataVersion body uses the demo credentials from Settings; parameters[0] and
				// parameters[1] are the device id and device name, escaped with
				// Uri.EscapeDataString before serialising.
				return JsonConvert.SerializeObject(new MobileAppDemoRequest()
				{
					ApplicationId = Settings.DemoApplicationId,
					ApplicationVersion = LogicConstants.VersionDecimal,
					UserName = Settings.DemoUserName,
					Password = Settings.DemoUserPassword,
					DeviceId = Uri.EscapeDataString(parameters[0].ToString()), // This will (hope so) neutralize a script injection
					DeviceName = Uri.EscapeDataString(parameters[1].ToString()), // This will (hope so) neutralize a script injection
					DeviceType = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture),
					Token = Settings.Account?.Token,
					Roles = Settings.Account == null || Settings.Account.Roles == null ? null : string.Join(";", Settings.Account?.Roles)
				});

			case CallKind.CreateNotification:
				// The caller's request object is changed in place with the application id and
				// version before serialising. A missing or wrongly typed parameter gives an empty
				// body.
				var request = parameters[0] as CreateNotificationRequest;
				if (request == null) return string.Empty;
				request.MobileApplicationId = SpecificCommonConstants.CurrentApplicationId;
				request.Version = LogicConstants.VersionDecimal;
				return JsonConvert.SerializeObject(request);

			case CallKind.SendForm:
				// Same in-place filling as for notifications. DeviceKind joins the numeric device
				// type and the device subtype, e.g. "1 - " followed by the subtype.
				var requestSendForm = parameters[0] as SendFormRequest;
				if (requestSendForm == null) return string.Empty;
				requestSendForm.ApplicationId = SpecificCommonConstants.CurrentApplicationId;
				requestSendForm.ApplicationVersion = LogicConstants.VersionDecimal;
				requestSendForm.DeviceName = UiHelper.DeviceName;
				requestSendForm.DeviceType = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture);
				requestSendForm.DeviceKind = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture).ToString() + " - " + UiHelper.DeviceSubtype;
				requestSendForm.Language = language.GetApiParameter();
				return JsonConvert.SerializeObject(requestSendForm);

			case CallKind.GetDemoApp:
				var getDemoApp = new  MobileApp.DataObjects.App.GetDemoAppRequest()
				{
					ApplicationId = Settings.DemoApplicationId,
					ApplicationVersion = LogicConstants.VersionDecimal,
					UserName = Settings.DemoUserName,
					Password = Settings.DemoUserPassword,
					DeviceType = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture),
					Token = Settings.Account?.Token,
					Roles = Settings.Account == null || Settings.Account.Roles == null ? null : string.Join(";", Settings.Account?.Roles),
					InstalledApplicationVersion = UiHelper.InstalledApplicationVersion,
				};

				return getDemoApp != null ? JsonConvert.SerializeObject(getDemoApp) : string.Empty;

			case CallKind.GetApp:
				// Unlike the demo and data-version bodies, Roles here are passed as the account's
				// own value rather than joined with ";".
				var getApp = new MobileApp.DataObjects.App.GetAppRequest()
				{
					Id = LogicConstants.MobileApplicationId,
					Version = LogicConstants.VersionDecimal,
					DeviceType = Convert.ToInt32(deviceType, CultureInfo.InvariantCulture),
					Token = Settings.Account?.Token,
					Roles = Settings.Account?.Roles,
					InstalledApplicationVersion = UiHelper.InstalledApplicationVersion,
				};

				return getApp != null ? JsonConvert.SerializeObject(getApp) : string.Empty;
		}

		return string.Empty;
	}

	public static void FillCommonPropertiesInRequest(RequestBase request)
	{
		// Not useful for now, all calls sending info about the token/user/device will call BuildCallPostContent or a service manually
	}
}
