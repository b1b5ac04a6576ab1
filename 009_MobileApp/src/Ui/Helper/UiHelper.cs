/*
 * Gives the Xamarin.Forms screens one static place for device measurements, language and culture
 * setup, analytics calls, header and menu views, offline image loading, fonts and bar colours.
 * Almost every value is read through a platform hook resolved with DependencyService on each call.
 * Screen sizes are the exception: they are computed once and cached in static fields.
 * DefineCurrentLanguage narrows the stored or device language with LanguageAllowedInApplication
 * and pushes the resulting culture into every resource class. BuildImage and the two
 * DefineImageSource overloads look in the local media folder before going to the network.
 * BuildTypeFace feeds GetFontFamily and the ApplyFontFamily extensions, which choose values per
 * platform through DeviceOnPlatform.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Resources;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Platform;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using XamSvg.Shared.Cross;
using XamSvg.XamForms;
using Entry = Xamarin.Forms.Entry;
using Path = System.IO.Path;

namespace MobileApp.Ui.Helper
{
    public static class UiHelper
    {
        #region Device size

        /// <summary>
        /// Lazy caches for the size properties below. The value -1 means "not computed yet". A
        /// property treats any positive value as final, so a hook that returns zero or a negative
        /// size is asked again on every read. Nothing in this class resets these fields, so an
        /// orientation-dependent value keeps whatever it had at its first read.
        /// </summary>
        private static float deviceWidth = -1;
        private static float deviceWidthOrientation = -1;
        private static float deviceHeight = -1;
        private static float deviceHeightOrientation = -1;
        private static float deviceHeightOrientationWithoutNavigationBar = -1;
        private static float deviceHeightFull = -1;

        /// <summary>
        /// Extra height for text when the user enlarges the system font. A scale of 1.2 gives (1.2
        /// - 1) * 45 = 9. Any scale of 1 or less gives 0, so shrunk fonts never reduce the height.
        /// </summary>
        public static float TextAdditionalHeightForFontScale()
        {
            var scaleFont = FontScaleFactor();
            return scaleFont > 1 ? (scaleFont - 1) * 45 : 0;
        }

        public static float FontScaleFactor()
        {
            return DependencyService.Get<IDeviceHook>().FontScale();
        }

        /// <summary>
        /// Converts the hook's raw navigation bar height into density-independent units. For
        /// example, 144 divided by a density of 3 gives 48. It is recomputed on every read and not
        /// cached.
        /// </summary>
        public static float NavigationBarHeight
        {
            get
            {
                var hook = DependencyService.Get<IDeviceHook>();
                var height = hook.NavigationBarHeight();
                return height / hook.Density();
            }
        }

        /// <summary>
        /// Takes 80 percent of the platform value: iOS 44 gives 35.2 and Android 56 gives 44.8.
        /// </summary>
        public static float WebNavigationHeight
        {
            get => DeviceOnPlatform(44, 56, 0) * 0.8f;
        }

        public static float Density
        {
            get => DependencyService.Get<IDeviceHook>().Density();
        }

        /// <summary>
        /// Uses the shorter screen side, so the result does not depend on orientation at the moment
        /// of the first read. The platform offset passed to DeviceOnPlatform is 0 for both iOS and
        /// Android.
        /// </summary>
        public static float DeviceWidth
        {
            get
            {
                if (deviceWidth > 0) return deviceWidth;

                var hook = DependencyService.Get<IDeviceHook>();
                var width = Math.Min(hook.ScreenHeight(), hook.ScreenWidth());
                deviceWidth = width - DeviceOnPlatform(0, 0, 20);
                return deviceWidth;
            }
        }

        /// <summary>
        /// Unlike DeviceWidth, this is the raw ScreenWidth at first read, so it reflects the
        /// orientation the device had at that moment.
        /// </summary>
        public static float DeviceWidthOrientation
        {
            get
            {
                if (deviceWidthOrientation > 0) return deviceWidthOrientation;

                var hook = DependencyService.Get<IDeviceHook>();
                deviceWidthOrientation = hook.ScreenWidth();
                return deviceWidthOrientation;
            }
        }

        /// <summary>
        /// Uses the longer screen side. On Android it subtracts the hook's NavigationBarHeight
        /// value as returned, not divided by density as in the NavigationBarHeight property. On iOS
        /// nothing is subtracted.
        /// </summary>
        public static float DeviceHeight
        {
            get
            {
                if (deviceHeight > 0) return deviceHeight;

                var hook = DependencyService.Get<IDeviceHook>();
                var height = Math.Max(hook.ScreenHeight(), hook.ScreenWidth());
                deviceHeight = height -
                               DeviceOnPlatform(0, hook.NavigationBarHeight(),
                                   100); // Without tabBar navigation and deduced native navigation
                return deviceHeight;
            }
        }

        public static float DeviceHeightOrientation
        {
            get
            {
                if (deviceHeightOrientation > 0) return deviceHeightOrientation;

                var hook = DependencyService.Get<IDeviceHook>();
                deviceHeightOrientation = hook.ScreenHeight();
                return deviceHeightOrientation;
            }
        }

        /// <summary>
        /// Same deduction as DeviceHeight, but applied to the current ScreenHeight rather than the
        /// longer side, so it follows the orientation at first read.
        /// </summary>
        public static float DeviceHeightOrientationWithoutNavigationBar
        {
            get
            {
                if (deviceHeightOrientationWithoutNavigationBar > 0) return deviceHeightOrientationWithoutNavigationBar;

                var hook = DependencyService.Get<IDeviceHook>();
                deviceHeightOrientationWithoutNavigationBar = hook.ScreenHeight() -
                                                              DeviceOnPlatform(0, hook.NavigationBarHeight(), 100);
                return deviceHeightOrientationWithoutNavigationBar;
            }
        }

        /// <summary>
        /// The longer screen side with no deduction, cached after the first positive read.
        /// </summary>
        public static float DeviceHeightFull
        {
            get
            {
                if (deviceHeightFull > 0) return deviceHeightFull;

                var hook = DependencyService.Get<IDeviceHook>();
                deviceHeightFull = Math.Max(hook.ScreenHeight(), hook.ScreenWidth());
                return deviceHeightFull;
            }
        }

        /// <summary>
        /// A fixed height deduction of 85 on iOS and 0 on every other platform.
        /// </summary>
        public static float PlatformDeviceHeightDeduce
        {
            get => Device.RuntimePlatform == Device.iOS ? 85 : 0;
        }

        #endregion

        #region Properties

        public static bool IsLandscape
        {
            get => DependencyService.Get<IDeviceHook>().IsLandscape();
        }

        #endregion

        #region Identification devices

        /// <summary>
        /// Stable per-installation identifier. On the first read, or whenever the stored value is
        /// null or empty, a new GUID is generated and saved to settings. Later reads return the
        /// stored string.
        /// </summary>
        public static string DeviceId
        {
            get
            {
                var id = Helpers.Settings.PhoneId;
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    Helpers.Settings.PhoneId = id;
                }

                return id;
            }
        }

        public static string DeviceName
        {
            get => DependencyService.Get<IDeviceHook>().DeviceName();
        }

        public static string DeviceSubtype
        {
            get => DependencyService.Get<IDeviceHook>().DeviceSubtype();
        }

        /// <summary>
        /// Get application running name (version number)
        /// </summary>
        public static string InstalledApplicationVersion
        {
            get => DependencyService.Get<IDeviceHook>().InstalledApplicationVersion();
        }

        #endregion

        #region Languages

        /// <summary>
        /// Restricts a language to those listed in the current data content. If no content or no
        /// language list is loaded, the input is returned unchanged. If some listed culture maps to
        /// the input, the input is kept. Otherwise the language of the first listed culture wins.
        /// For example, with the list ["de-CH", "fr-CH"] and English as input, the result is
        /// whatever LanguageForCulture gives for "de-CH".
        /// </summary>
        public static Language LanguageAllowedInApplication(Language language)
        {
            if (LogicState.CurrentDataContent == null || LogicState.CurrentDataContent.Languages == null ||
                LogicState.CurrentDataContent.Languages.Count() == 0)
                return language;

            // Each entry is parsed with new CultureInfo, so an entry that is not a valid culture
            // name throws CultureNotFoundException here.
            foreach (var languageLabel in LogicState.CurrentDataContent.Languages.ToList())
            {
                if (Ui.Container.Languages.LanguageForCulture(new CultureInfo(languageLabel)) == language)
                    return language;
            }

            return Ui.Container.Languages.LanguageForCulture(
                new CultureInfo(LogicState.CurrentDataContent.Languages.ToList().First()));
        }

        /// <summary>
        /// Picks the culture used by every resource class and by the navigation state. The stored
        /// language wins when it is known. Otherwise the device culture is used, falling back to
        /// French when that culture has no Language mapping. Either result is narrowed by
        /// LanguageAllowedInApplication and then saved back to settings.
        /// </summary>
        public static void DefineCurrentLanguage()
        {
            var currentLanguage = Helpers.Settings.CurrentLanguage;
            CultureInfo languageCulture;
            if (currentLanguage == Language.Unknown)
            {
                languageCulture = DependencyService.Get<ILocalizerHook>().CurrentCultureInfo;
                var newLanguage = Ui.Container.Languages.LanguageForCulture(languageCulture);
                if (newLanguage == Language.Unknown) newLanguage = Language.French;

                newLanguage = LanguageAllowedInApplication(newLanguage);
                Helpers.Settings.CurrentLanguage = newLanguage;
                // The device culture is kept as it is, region included, when it maps to the chosen
                // language. It is swapped for the canonical culture of that language only when the
                // allow-list forced a different language.
                if (Ui.Container.Languages.LanguageForCulture(languageCulture) != newLanguage)
                    languageCulture = Ui.Container.Languages.CultureForLanguage(newLanguage);
            }
            else
            {
                currentLanguage = LanguageAllowedInApplication(currentLanguage);
                Helpers.Settings.CurrentLanguage = currentLanguage;
                languageCulture = Ui.Container.Languages.CultureForLanguage(currentLanguage);
            }

            // Cultures are compared by NativeName, so a culture object that displays the same is
            // not reassigned. Each resource class is checked on its own, which means a null
            // culture is always filled in.
            if (SpecificResourcesDefault.Culture == null ||
                SpecificResourcesDefault.Culture.NativeName != languageCulture.NativeName)
                SpecificResourcesDefault.Culture = languageCulture;

            if (SpecificResourcesVellenia.Culture == null ||
                SpecificResourcesVellenia.Culture.NativeName != languageCulture.NativeName)
                SpecificResourcesVellenia.Culture = languageCulture;

            if (SpecificResourcesObdavio.Culture == null ||
                SpecificResourcesObdavio.Culture.NativeName != languageCulture.NativeName)
                SpecificResourcesObdavio.Culture = languageCulture;

            if (SpecificResourcesPampering.Culture == null ||
                SpecificResourcesPampering.Culture.NativeName != languageCulture.NativeName)
                SpecificResourcesPampering.Culture = languageCulture;

            if (SpecificResourcesEvleVio.Culture == null ||
                SpecificResourcesEvleVio.Culture.NativeName != languageCulture.NativeName)
                SpecificResourcesEvleVio.Culture = languageCulture;

            if (SpecificResourcesAtlas.Culture == null ||
                SpecificResourcesAtlas.Culture.NativeName != languageCulture.NativeName)
                SpecificResourcesAtlas.Culture = languageCulture;

            if (SpecificResourcesMitaLix.Culture == null ||
                SpecificResourcesMitaLix.Culture.NativeName != languageCulture.NativeName)
                SpecificResourcesMitaLix.Culture = languageCulture;

            // GlobalResources is handled last because its change is what triggers
            // NavigationState.LanguageChanged. If the global culture already matches, no
            // notification is sent, even when a specific resource class was just updated.
            if (GlobalResources.Culture == null || GlobalResources.Culture.NativeName != languageCulture.NativeName)
            {
                GlobalResources.Culture = languageCulture;

                NavigationState.LanguageChanged();
            }
        }

        /// <summary>
        /// Resolves Unknown to French for requests without writing anything back to settings.
        /// </summary>
        public static Language LanguageForApiCall
        {
            get
            {
                var language = Helpers.Settings.CurrentLanguage;
                return language == Language.Unknown ? Language.French : language;
            }
        }

        #endregion

        #region Analytics

        /// <summary>
        /// The null-conditional call turns a missing tracker into a silent no-op instead of an
        /// exception.
        /// </summary>
        public static void TrackAnalyticsView(string screenName)
        {
            var tracker = DependencyService.Get<ITrackerHook>();
            tracker?.TrackViewDisplay(screenName);
        }

        public static void TrackAnalyticsEvent(string eventCategory, string eventName, string eventDetail)
        {
            var tracker = DependencyService.Get<ITrackerHook>();
            tracker?.TrackEvent(eventCategory, eventName, eventDetail);
        }

        #endregion

        #region Main UI Thread

        /// <summary>
        /// Queues the action on the UI thread and returns immediately. Any exception it throws is
        /// logged and swallowed, so callers can neither await completion nor observe failures.
        /// </summary>
        public static void BeginInvokeOnMainThreadSafe(Action action)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Logger.LogError(exception);
                }
            });
        }

        #endregion

        #region Header

        /// <summary>
        /// Every read builds a new view, so a caller must keep the instance it gets if it needs the
        /// same one later. The right padding of 50 leaves room beside the logo. The height is 64 on
        /// iOS and 80 on Android.
        /// </summary>
        public static ContentView LogoForHeader
        {
            get
            {
                var header = new ContentView
                {
                    Padding = new Thickness(0, 0, 50, 0),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = DeviceOnPlatform(64, 80, 80)
                };

                var logo = new ImageDefault()
                {
                    Source = PlatformHelper.Picture("logo_action_bar"),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFit,
                    WidthRequest = 200
                };

                header.Content = logo;

                return header;
            }
        }

        /// <summary>
        /// A minimal header holding a 35-unit-high app icon, also rebuilt on every read.
        /// </summary>
        public static ContentView LogoForHeaderIos
        {
            get
            {
                var header = new ContentView();

                var logo = new ImageDefault()
                {
                    Source = PlatformHelper.Picture("Icon-60"),
                    HorizontalOptions = LayoutOptions.Start,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 35,
                };

                header.Content = logo;

                return header;
            }
        }

        #endregion

        #region Main menu

        /// <summary>
        /// Dereferences LogicState.CurrentDataContent without a null check, so content must already
        /// be loaded. The title text and both colours come from the menu style of that content.
        /// </summary>
        public static LabelViewDefault LabelForMenu
        {
            get
            {
                var labelMenu = new LabelViewDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
                {
                    Label =
                    {
                        Text = LogicState.CurrentDataContent.Name,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        HeightRequest = 44,
                        FontSize = 23,
                        VerticalTextAlignment = TextAlignment.Center,
                        TextColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent
                            .DesignStyleSafe().MenuCommon.ItemTitleTextColor),
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent
                            .DesignStyleSafe().MenuCommon.ItemBackgroundColor)
                    }
                };
                return labelMenu;
            }
        }

        /// <summary>
        /// Builds the menu banner from the menu banner style. The image is placed inside a
        /// container of the same height and background colour. When the image does not fill the
        /// area, the visible margins therefore show the banner background.
        /// </summary>
        public static async Task<View> HeaderLogoForMenu(double menuWidth)
        {
            var menuBannerDesignStyle = LogicState.CurrentDataContent.DesignStyleSafe().MenuBanner;
            var container = new ContentView
            {
                HeightRequest = menuBannerDesignStyle.HeightPlatform,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(menuBannerDesignStyle.BackgroundColor)
            };

            // FillZone takes precedence over IsFullWidth: FillZone gives AspectFill, IsFullWidth
            // alone gives Fill, and neither gives AspectFit. For an SVG banner, BuildImage turns
            // any aspect other than AspectFit into AspectFill.
            var aspect = Aspect.AspectFit;
            if (menuBannerDesignStyle.FillZone)
                aspect = Aspect.AspectFill;
            else if (menuBannerDesignStyle.IsFullWidth)
                aspect = Aspect.Fill;
            var header = await BuildImage(menuBannerDesignStyle.BannerPath,
                ExternalApi.PictureAbsolutePath(menuBannerDesignStyle.BannerPath), aspect);

            // A full-width or zone-filling banner is stretched to the menu width and anchored
            // top-left. Any other banner keeps its natural width and is centred both ways.
            header.HeightRequest = menuBannerDesignStyle.HeightPlatform;
            if (menuBannerDesignStyle.IsFullWidth || menuBannerDesignStyle.FillZone)
                header.WidthRequest = menuWidth;

            header.HorizontalOptions = menuBannerDesignStyle.IsFullWidth || menuBannerDesignStyle.FillZone
                ? LayoutOptions.Start
                : LayoutOptions.Center;
            header.VerticalOptions = menuBannerDesignStyle.IsFullWidth || menuBannerDesignStyle.FillZone
                ? LayoutOptions.Start
                : LayoutOptions.Center;

            header.BackgroundColor = DesignStyleHelper.ConvertFromHex(menuBannerDesignStyle.BackgroundColor);

            container.Content = header;
            return container;
        }

        #endregion

        #region Common Generic UI

        public static View EmptyExpandableView()
        {
            var label = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true
            };
            return label;
        }

        /// <summary>
        /// Counts the page as root when no navigation page exists yet or the navigation stack holds
        /// exactly one page.
        /// </summary>
        public static bool IsRootPage()
        {
            return NavigationState.NavigationPage == null ||
                   NavigationState.NavigationPage.Navigation.NavigationStack.Count == 1;
        }

        #endregion

        #region Images

        /// <summary>
        /// List the pictures missing from the offline cache
        /// </summary>
        /// <param name="pictureNames"></param>
        /// <returns></returns>
        public static IList<ImageDownloadRequest> CheckMissingOfflinePictures(IList<string> pictureNames)
        {
            // Builds the list of pictures that still need downloading by checking each name
            // against the local "medias/pictures" folder.
            IList<ImageDownloadRequest> pictures = new List<ImageDownloadRequest>();
            var fileSystem = DependencyService.Get<IFileSystemHook>();
            foreach (var filename in pictureNames)
            {
                var requestCurrent = filename;
                // Names containing "/" come from feeds and are full paths or URLs, so only the
                // part after the last slash is used as the local file name. For example,
                // "a/b/photo.jpg" becomes "photo.jpg".
                if (!string.IsNullOrEmpty(requestCurrent) && requestCurrent.Contains("/")) // RSS feed
                    requestCurrent = requestCurrent.Substring(requestCurrent.LastIndexOf("/") + 1);
                var pathCurrent = Path.Combine(fileSystem.LocalBaseFolder(Path.Combine("medias", "pictures")),
                    requestCurrent);

                if (!fileSystem.Exists(Path.Combine("medias", "pictures"), requestCurrent))
                {
                    // The request keeps the original name, URL included, so the downloader still
                    // knows where to fetch it. Height and width of -1 mark a request with no
                    // specific size.
                    pictures.Add(new ImageDownloadRequest()
                    {
                        FileName = filename,
                        Height = -1,
                        Width = -1
                    });
                }
            }

            return pictures;
        }

        /// <summary>
        /// Removes duplicate picture requests, keeping the first occurrence and the original order.
        /// The key is the file name plus height plus width, so "a.png" at 100x200 listed twice
        /// yields one request, while the same file at two sizes yields two. The Contains lookup on
        /// a list makes this quadratic in the number of pictures.
        /// </summary>
        public static IList<ImageDownloadRequest> AllOfflinePictures
        {
            get
            {
                var allPictures = LogicState.CurrentDataContent.AllPictures;
                IList<string> existing = new List<string>();
                IList<ImageDownloadRequest> unique = new List<ImageDownloadRequest>();
                foreach (var current in allPictures)
                {
                    var key = current.FileName + "_" + (current.Height).ToString() + "_" + (current.Width).ToString();
                    if (existing.Contains(key)) continue;

                    existing.Add(key);
                    unique.Add(current);
                }

                return unique;
            }
        }

        public static IList<string> AllOfflineVideos
        {
            get => LogicState.CurrentDataContent.AllVideos;
        }

        public static IList<string> AllOfflineSounds
        {
            get => LogicState.CurrentDataContent.AllSounds;
        }

        /// <summary>
        /// Returns an SvgImage for names ending in ".svg", compared case-insensitively, and a
        /// cached bitmap view for anything else. The file name must not be null because it is
        /// inspected before any other check.
        /// </summary>
        public static async Task<View> BuildImage(string fileSourceName, string fileSourceUri,
            Aspect imageAspect = Aspect.AspectFit)
        {
            // SVG module
            if (fileSourceName.ToUpperInvariant().EndsWith(".SVG", StringComparison.OrdinalIgnoreCase))
            {
                // SvgImage gets only two fill modes: AspectFit stays AspectFit and every other
                // aspect becomes AspectFill.
                var imageSvg = new SvgImage
                {
                    FillMode = imageAspect == Aspect.AspectFit ? SvgFillMode.AspectFit : SvgFillMode.AspectFill
                };

                // Awaited so that the Svg content is assigned, or the download has failed, before
                // the view is returned.
                await DefineImageSource(fileSourceName, fileSourceUri, imageSvg);
                return imageSvg;
            }

            // The placeholders cover both the loading time and a failed load. The image control
            // fetches the source itself after this method returns.
            var imageDisplay = new CachedImage
            {
                Aspect = imageAspect,
                CacheDuration = LogicConstants.ImageCacheForIconTimeSpan,
                LoadingPlaceholder = "loading.png",
                ErrorPlaceholder = "logo_square.png"
            };

            // Synchronous overload: it only assigns a source, and the control loads it later.
            DefineImageSource(fileSourceName, fileSourceUri, imageDisplay);
            return imageDisplay;
        }

        #endregion

        #region Font

        /// <summary>
        /// Resolves a font family name without applying it to a control. An empty or unknown file
        /// falls back to the app typeface, and the result is null when neither exists or the device
        /// check rejects the font. iOS receives the hyphenated name stem, while Android receives
        /// the lowercased file name without the "#family" suffix that ApplyFontFamily adds.
        /// </summary>
        public static string GetFontFamily(string fontFile = null)
        {
            var element = string.IsNullOrEmpty(fontFile) ? SpecificUiConstants.AppTypeface : BuildTypeFace(fontFile);
            if (element == null) element = SpecificUiConstants.AppTypeface;
            if (element == null) return null;

            if (DependencyService.Get<IDeviceHook>().CheckFont(element.Item1))
                return DeviceOnPlatform(element.Item2, element.Item1, null);

            return null;
        }

        #endregion

        #region Private Generic UI

        /// <summary>
        /// Points a bitmap image at a local copy when one exists, otherwise at the remote URI. Any
        /// exception, such as a malformed URI, is logged and the image keeps its previous source,
        /// so the control's placeholders stay visible.
        /// </summary>
        internal static void DefineImageSource(string fileSourceName, string fileSourceUri, CachedImage image)
        {
            try
            {
                bool downloaded = false;
                // In always-online mode the local cache is skipped entirely and every image comes
                // from the URI.
                if (!LogicState.AlwaysOnline)
                {
                    var fileSystem = DependencyService.Get<IFileSystemHook>();
                    var request = fileSourceName; // maybe picture name file contain url for rss feeds
                    if (!string.IsNullOrEmpty(request) && request.Contains("/")) // RSS feed
                        request = request.Substring(request.LastIndexOf("/") + 1);
                    var path = Path.Combine(fileSystem.LocalBaseFolder(Path.Combine("medias", "pictures")), request);
                    
                    if (fileSystem.Exists(Path.Combine("medias", "pictures"), request))
                    {
                        image.Source = ImageSource.FromFile(path);
                        downloaded = true;
                    }
                }
                 
                // The UriImageSource caches with the same validity period as CachedImage, so
                // repeated loads within that period can be served from the platform cache.
                if (!downloaded)
                {
                    Logger.LogInfo($"Download {fileSourceUri}");
                    image.Source = new UriImageSource()
                    {
                        CachingEnabled = true,
                        CacheValidity = LogicConstants.ImageCacheForIconTimeSpan,
                        Uri = new Uri(fileSourceUri)
                    };
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception);
            }
        }

        /// <summary>
        /// Fills an SvgImage from the first source that is available: an embedded resource, then
        /// the local media folder, then a download that is also written to disk for next time.
        /// Unlike the bitmap overload it has no try/catch, so I/O or download exceptions propagate
        /// to the awaiting caller, such as BuildImage and HeaderLogoForMenu.
        /// </summary>
        internal static async Task DefineImageSource(string fileSourceName, string fileSourceUri, SvgImage image)
        {
            var fileSystemHook = DependencyService.Get<IFileSystemHook>();
            var fileName = fileSourceName;
            if (!string.IsNullOrEmpty(fileName) && fileName.Contains("/") // RSS feed
            )
                fileName = fileName.Substring(fileName.LastIndexOf("/") + 1);
            var saveLocation = Path.Combine(fileSystemHook.LocalBaseFolder(Path.Combine("medias", "pictures")),
                fileName);

            // Embedded SVG resources are looked up under the "MobileApp.Images." prefix plus the
            // bare file name. This is matched against the manifest resource names of the assembly
            // containing App.
            if (typeof(App).GetTypeInfo().Assembly.GetManifestResourceNames().Contains("MobileApp.Images." + fileName))
            {
                // Drops the last four characters of the name (".svg") and keeps only the file-name
                // part, so "icons/star.svg" becomes "res:images.star". The prefix tells the SVG
                // control that the value names an embedded resource, whereas "string:" below
                // carries the markup itself.
                image.Svg = "res:images." + Path.GetFileName(fileSourceName.Substring(0, fileSourceName.Length - 4));
            }
            else
            {
                if (fileSystemHook.Exists(Path.Combine("medias", "pictures"), fileName))
                {
                    image.Svg = "string:" + (await fileSystemHook.ReadTextAsync(Path.Combine("medias", "pictures"),
                        fileName));
                }
                else
                {
                    // A null download leaves Svg unset, so the view stays empty and nothing is
                    // written to disk.
                    var bytesDownloaded = await LogicHelper.DownloadAsync(fileSourceUri);
                    if (bytesDownloaded != null)
                    {
                        await fileSystemHook.WriteBinaryAsync(Path.Combine("medias", "pictures"), fileName,
                            bytesDownloaded);
                        // The bytes are saved unchanged and only decoded as UTF-8 for display, so
                        // the file on disk keeps whatever encoding the server sent.
                        var svgStr = Encoding.UTF8.GetString(bytesDownloaded, 0, bytesDownloaded.Length);
                        image.Svg = "string:" + svgStr;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a cached remote image source for a picture path. A null or empty path gives null.
        /// </summary>
        public static ImageSource GetImageSource(string picturePath)
        {
            ImageSource picture = null;

            if (string.IsNullOrEmpty(picturePath))
                return null;
            // Any path not starting with "http", which also covers "https", is treated as
            // relative. It is prefixed by the TELMERIX_MEDIA_ROOT environment variable plus "/"
            // when that variable is set, or by a fixed base URL otherwise. For example, with the
            // variable set to "R", "img/a.png" becomes "R/img/a.png".
            if (!picturePath.StartsWith("http"))
                picturePath = (Environment.GetEnvironmentVariable("TELMERIX_MEDIA_ROOT") is string mediaRoot ? mediaRoot + "/" : "https://media.contenthost.example/") + picturePath;

            // A path that still does not form a valid URI yields null rather than an exception, so
            // callers must handle a missing picture.
            try
            {
                picture = new UriImageSource
                {
                    Uri = new Uri(picturePath), CachingEnabled = true,
                    CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan
                };
            }
            catch (UriFormatException) // Allow null instead of crash
            {
                picture = null;
            }

            return picture;
        }

        // Fix android font size
        internal static int FontSizeIdiom(double phoneFontSize)
        {
            // Tablets get twice the phone size, and both results are floored. For example, 14.7
            // gives 14 on a phone and 29 on a tablet.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                return (int) Math.Floor(phoneFontSize * 2);
            }

            return (int) Math.Floor(phoneFontSize);
        }

        /// <summary>
        /// Wires the keyboard "done" action through a form. Each enabled entry moves focus to the
        /// next enabled entry, and the last enabled entry runs the submit command with a null
        /// parameter. For example, with [A, B disabled, C], A jumps to C and C submits.
        /// </summary>
        public static void ImplementNextFocus(List<Entry> formEntries, Button submitButton)
        {
            Entry previousEntry = null;
            foreach (var element in formEntries)
            {
                // Disabled entries are skipped in both roles, so the chain passes straight over
                // them.
                if (!element.IsEnabled)
                    continue;
                if (previousEntry != null)
                {
                    // The loop variable is copied into a local before the lambda captures it, so
                    // each handler focuses its own successor.
                    var currentElement = element;
                    previousEntry.Completed += (sender, args) => { currentElement.Focus(); };
                }

                previousEntry = element;
            }

            // Handlers are only ever added. Calling this twice on the same entries makes each
            // Completed event fire twice, and the submit step is silently skipped when the button
            // has no Command.
            if (previousEntry != null && submitButton != null && submitButton.Command != null)
                previousEntry.Completed += (sender, args) => { submitButton.Command.Execute(null); };
        }

        #endregion

        #region Generic style

        /// <summary>
        /// Chooses the bar style in a fixed order of precedence: the page element's style, then the
        /// content's default page style, then DesignStylePage.Default. Each colour is applied only
        /// when its hex string is non-empty, so a missing value leaves the colour that was shown
        /// before.
        /// </summary>
        internal static void RefreshNavigationAndStatusBar(DataContentPageElement element = null)
        {
            var designStyle = element?.DesignStylePageSafe() ??
                              LogicState.CurrentDataContent?.DesignStyleSafe().PageDefault ??
                              DesignStylePage.Default;

            if (!string.IsNullOrEmpty(designStyle?.Bar?.TextColor))
                ChangeNavigationBarTextColor(DesignStyleHelper.ConvertFromHex(designStyle.Bar.TextColor));

            if (!string.IsNullOrEmpty(designStyle?.Bar?.BackgroundColor))
                ChangeNavigationBarBackgroundColor(DesignStyleHelper.ConvertFromHex(designStyle.Bar.BackgroundColor));

            if (!string.IsNullOrEmpty(designStyle?.Bar?.StatusBarColor))
                ChangeStatusBarBackgroundColor(DesignStyleHelper.ConvertFromHex(designStyle.Bar.StatusBarColor));
        }

        /// <summary>
        /// Does nothing until a navigation page exists.
        /// </summary>
        internal static void ChangeNavigationBarTextColor(Color color)
        {
            if (NavigationState.NavigationPage != null)
                NavigationState.NavigationPage.BarTextColor = color;
        }

        internal static void ChangeNavigationBarBackgroundColor(Color color)
        {
            if (NavigationState.NavigationPage != null)
                NavigationState.NavigationPage.BarBackgroundColor = color;
        }

        internal static void ChangeStatusBarBackgroundColor(Color color)
        {
            // The flag passed to the hook is true when the colour's luminosity, a value from 0 to
            // 1, is above UiConstants.LiminosityLimitForNightMode, which means for bright status
            // bar colours.
            var darkStatusBar = color.Luminosity > UiConstants.LiminosityLimitForNightMode;
            DependencyService.Get<IDeviceHook>().ChangeStatusBarColor(color, darkStatusBar);
        }

        /// <summary>
        /// Turns a font file name into a pair: the lowercased full file name, used to check and
        /// reference the file, and a family name made of the part before the first dot with
        /// underscores turned into hyphens. For example, "my_font.ttf" gives ("my_font.ttf",
        /// "my-font"). Empty input gives null, which callers treat as "use the app typeface".
        /// </summary>
        internal static Tuple<string, string> BuildTypeFace(string fontFile)
        {
            if (!string.IsNullOrEmpty(fontFile))
            {
                // On iOS, three specific lowercase file names are replaced by differently spelled
                // file names before the pair is derived, so both parts of the pair follow the
                // replaced name.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (fontFile == "proxima_nova_regular.otf")
                    {
                        fontFile = "ProximaNova-Regular.otf";
                    }
                    else if (fontFile == "proxima_nova_alt_bold.otf")
                    {
                        fontFile = "ProximaNovaA-Bold.otf";
                    }
                    else if (fontFile == "proxima_nova_bold.otf")
                    {
                        fontFile = "ProximaNova-Bold.otf";
                    }
                }

                var fileFamilyName = fontFile;
                // Only the first dot counts, so "a.b.ttf" gives the family "a".
                var fileNameParts = fontFile.Replace('_', '-').Split('.');
                var fileName = fileNameParts[0];
                return new Tuple<string, string>(fileFamilyName.ToLowerInvariant(), fileName);
            }

            return null;
        }

        #region Element font

        /// <summary>
        /// Demo builds return before touching the label, so it keeps its default font. When the
        /// device check rejects the font, the label is likewise left unchanged. Otherwise iOS
        /// receives the family stem and Android receives "file#family".
        /// </summary>
        internal static void ApplyFontFamily(this Label label, string fontFile = null)
        {
            if (LogicHelper.IsDemoApplication)
                return;

            var element = string.IsNullOrEmpty(fontFile) ? SpecificUiConstants.AppTypeface : BuildTypeFace(fontFile);
            if (element == null) element = SpecificUiConstants.AppTypeface;
            if (element == null) return;

            if (DependencyService.Get<IDeviceHook>().CheckFont(element.Item1))
                label.FontFamily = DeviceOnPlatform(element.Item2, element.Item1 + "#" + element.Item2, null);
        }

        /// <summary>
        /// Controls other than Label reuse the Label logic on a scratch label and copy its
        /// FontFamily. This means the scratch label's default is copied, and overwrites the
        /// control's current font, when nothing was applied.
        /// </summary>
        internal static void ApplyFontFamily(this Button button, string fontFile = null)
        {
            var labelForFont = new Label();
            ApplyFontFamily(labelForFont, fontFile);
            button.FontFamily = labelForFont.FontFamily;
        }

        internal static void ApplyFontFamily(this Entry entry, string fontFile = null)
        {
            var labelForFont = new Label();
            ApplyFontFamily(labelForFont, fontFile);
            entry.FontFamily = labelForFont.FontFamily;
        }

        internal static void ApplyFontFamily(this Editor editor, string fontFile = null)
        {
            var labelForFont = new Label();
            ApplyFontFamily(labelForFont, fontFile);
            editor.FontFamily = labelForFont.FontFamily;
        }

        internal static void ApplyFontFamily(this Picker picker, string fontFile = null)
        {
            var labelForFont = new Label();
            ApplyFontFamily(labelForFont, fontFile);
            picker.FontFamily = labelForFont.FontFamily;
        }

        internal static void ApplyFontFamily(this ToggleButton toggleButton, string fontFile = null)
        {
            var labelForFont = new Label();
            ApplyFontFamily(labelForFont, fontFile);
            toggleButton.FontFamily = labelForFont.FontFamily;
        }

        #endregion

        #endregion

        #region Platform helper

        /// <summary>
        /// Returns the first argument on iOS, the second on Android, and the first again on every
        /// other runtime platform. An omitted Android argument is default(T), for example 0 or
        /// null.
        /// </summary>
        internal static T DeviceOnPlatform<T>(T iOS, T android = default, T winPhone = default)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                default:
                    return iOS;
            }
        }

        #endregion

        #region Rotation

        /// <summary>
        /// Delegates to the platform image hook and always requests JPEG output. Quality defaults
        /// to 100.
        /// </summary>
        internal static byte[] RotatePicture(byte[] content, int rotation, int quality = 100)
        {
            return DependencyService.Get<IImageHook>()
                .Rotate(content, rotation, ImageFormat.Jpeg, quality);
        }

        #endregion

        /// <summary>
        /// Null or empty titles come back unchanged and without the trailing space. When an
        /// explicit style with a Bar is passed, that style alone decides uppercasing. Otherwise the
        /// content's default page bar decides. For example, "Home" with uppercasing on becomes
        /// "HOME ". ToUpper uses the current culture.
        /// </summary>
        internal static string FormatBarTitle(this string title, DesignStylePage designStyle = null)
        {
            if (string.IsNullOrEmpty(title))
                return title;

            string localTitle = title;
            if (designStyle != null && designStyle.Bar != null)
            {
                // Uppercase
                if (designStyle.Bar.TitleUppercase)
                    localTitle = localTitle.ToUpper();
            }
            else if (LogicState.CurrentDataContent != null)
            {
                var designStyleLocal = LogicState.CurrentDataContent.DesignStyleSafe();
                if (designStyleLocal != null && designStyleLocal.PageDefault != null &&
                    designStyleLocal.PageDefault.Bar != null && designStyleLocal.PageDefault.Bar.TitleUppercase)
                    localTitle = localTitle.ToUpper();
            }

            // Fix navigation back platform title 
            return localTitle + " ";
        }

        /// <summary>
        /// Returns an fr-CH culture whose number formatting is taken from de-CH, while dates and
        /// names stay fr-CH. Assignment works because a culture created with new CultureInfo is not
        /// read-only.
        /// </summary>
        internal static CultureInfo FrenchCultureFormat()
        {
            var cultureInfo = new CultureInfo("fr-CH");
            var specificCultureInfo = CultureInfo.CreateSpecificCulture("de-CH");
            cultureInfo.NumberFormat = specificCultureInfo.NumberFormat;
            return cultureInfo;
        }

        /// <summary>
        /// Static safe-area insets that start at zero. This class never sets them, so whoever
        /// assigns them controls what later readers see.
        /// </summary>
        public static Thickness SafeArea { get; set; } = new Thickness(0);
    }
}
