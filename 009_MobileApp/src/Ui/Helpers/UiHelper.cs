using System.Net.Http.Headers;
using System.Web;
using MobileApp.Common.ApiContainer;
using MobileApp.PlatformsHooks;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Mvvm.Messaging;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.PlatformsHooks.Events;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Navigation.Events;
using MobileApp.Ui.Pages;
#if ANDROID
using MobileApp.Platforms.Android;
using MobileApp.Platforms.Android.Helpers;
#endif
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using Microsoft.Extensions.Http;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Plugin.Maui.Audio;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Localization;
using Syncfusion.Maui.PdfViewer;
using Color = Microsoft.Maui.Graphics.Color;
using Grid = Microsoft.Maui.Controls.Grid;
using Point = Microsoft.Maui.Graphics.Point;
using Size = Microsoft.Maui.Graphics.Size;
using Microsoft.Maui.Maps;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using System.Threading.Tasks;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.StyleSheets;
using System.Runtime.CompilerServices;

namespace MobileApp.Ui.Helpers
{
    public static class UiHelper
    {
        public const int SafeBottomMarginIos = 25;

        /// <summary>Extra vertical space for system text scale above 100%.</summary>
        public static float TextAdditionalHeightForFontScale()
        {
            var scale = FontScaleFactor();
            // Adds 45 units per whole step of scale above 1. For example, a scale of 1.2 gives 9.
            // Since FontScaleFactor returns 1, the result is currently always 0.
            return scale > 1.0f ? (scale - 1.0f) * 45f : 0f;
        }

        public static float FontScaleFactor()
        {
            return 1f;
        }

        internal static T DeviceOnPlatform<T>(T iOS, T android)
        {
            // Any platform other than iOS or Android gets the iOS value.
            switch (DeviceInfo.Platform.ToString())
            {
                case nameof(DevicePlatform.iOS):
                    return iOS;
                case nameof(DevicePlatform.Android):
                    return android;
                default:
                    return iOS;
            }
        }

        /// <summary>
        /// 56 * 0.8 = 44.8 on both platforms.
        /// </summary>
        public static float WebNavigationHeight => DeviceOnPlatform(56, 56) * 0.8f;

        public static float Density => DependencyService.Get<IDeviceHook>().Density();

        private static float deviceWidth = -1;

        public static float DeviceWidth
        {
            get
            {
                // The value is cached after the first read with a positive result. A hook that
                // returns 0 is asked again on the next read. The smaller screen side is used, so
                // the width does not change with orientation.
                if (deviceWidth <= 0)
                {
                    var deviceHook = DependencyService.Get<IDeviceHook>();
                    deviceWidth = Math.Min(deviceHook.ScreenHeight(), deviceHook.ScreenWidth()) - DeviceOnPlatform(0, 0);
                }

                return deviceWidth;
            }
        }

        private static float deviceHeight = -1;

        public static float DeviceHeight
        {
            get
            {
                if (deviceHeight <= 0)
                {
                    var deviceHook = DependencyService.Get<IDeviceHook>();
                    // The longer screen side is used, less the navigation bar height on Android
                    // only. For example, 2000 and 1080 with a 100 bar gives 1900.
                    deviceHeight = Math.Max(deviceHook.ScreenHeight(), deviceHook.ScreenWidth()) -
                                   DeviceOnPlatform(0, deviceHook.NavigationBarHeight());
                }

                return deviceHeight;
            }
        }

        private static float deviceHeightFull = -1;

        public static float DeviceHeightFull
        {
            get
            {
                if (deviceHeightFull <= 0)
                {
                    var deviceHook = DependencyService.Get<IDeviceHook>();
                    // Same as DeviceHeight but without removing the navigation bar.
                    deviceHeightFull = Math.Max(deviceHook.ScreenHeight(), deviceHook.ScreenWidth());
                }

                return deviceHeightFull;
            }
        }

        public static float PlatformDeviceHeightDeduce
        {
            get
            {
                if (LogicHelper.IsCurrentPlatformiOS)
                {
                    // 500 - 415 = 85 on iOS; 0 elsewhere.
                    return 500 - 415;
                }

                return 0;
            }
        }

        public static string DeviceId
        {
            get
            {
                // The id is created once and stored, so later reads return the same value until
                // the stored setting is cleared.
                var deviceId = Logic.Settings.PhoneId;

                if (string.IsNullOrEmpty(deviceId))
                {
                    deviceId = Guid.NewGuid().ToString();
                    Logic.Settings.PhoneId = deviceId;
                }

                return deviceId;
            }
        }

        public static string DeviceName => DependencyService.Get<IDeviceHook>().DeviceName();

        public static string DeviceSubtype => DependencyService.Get<IDeviceHook>().DeviceSubtype();

        public static string InstalledApplicationVersion => DependencyService.Get<IDeviceHook>().InstalledApplicationVersion();

        /// <summary>
        /// Runs inline when already on the main thread, otherwise it is queued. Exceptions are
        /// logged in both cases and never reach the caller.
        /// </summary>
        public static void BeginInvokeOnMainThreadSafe(Action action)
        {
            if (MainThread.IsMainThread)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e);
                    }
                });
            }
        }

        /// <summary>
        /// Always queued, even from the main thread, so the action runs after the current UI work
        /// has finished.
        /// </summary>
        public static void BeginInvokeOnMainThreadSafeForceBegin(Action action)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            });
        }

        /// <summary>
        /// The delay is in milliseconds. The action then runs on the main thread; the caller
        /// returns at once.
        /// </summary>
        public static void BeginInvokeOnMainThreadSafeForceBeginDelay(int delay, Action action)
        {
            Task.Delay(delay).ContinueWith((task) =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e);
                    }
                });
            });
        }

        /// <summary>
        /// After the delay the action runs on a thread-pool thread, not on the main thread, so it
        /// must not touch UI elements directly.
        /// </summary>
        public static void SafeForceBeginDelay(int delay, Action action)
        {
            Task.Delay(delay).ContinueWith((task) =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            });
        }

        /// <summary>
        /// The invalidation runs only on Android, after the delay. A null element skips it,
        /// although the element itself is not passed to the action.
        /// </summary>
        public static void FixLayoutRefresh(int delay, VisualElement element, Action invalidateMesureAction)
        {
            if (element is null) return;

            try
            {
                BeginInvokeOnMainThreadSafeForceBeginDelay(delay, () =>
                {
                    if (LogicHelper.IsCurrentPlatformAndroid)
                    {
                        try
                        {
                            invalidateMesureAction();
                        }
                        catch (Exception)
                        {
                            //ignored
                        }
                    }
                });
            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// The shell menu stack has priority over the navigation page. A stack of exactly one page
        /// counts as root, and with neither present the app is treated as being at root.
        /// </summary>
        public static bool IsRootPage()
        {
            if (NavigationState.NavigationMenu != null)
            {
                return NavigationHelper.NavigationStackSafeCount(NavigationState.NavigationMenu?.Navigation) == 1;
            }

            if (NavigationState.NavigationPage != null)
            {
                return NavigationHelper.NavigationStackSafeCount(NavigationState.NavigationPage?.Navigation) == 1;
            }

            return true;
        }

        public static Language LanguageForApiCall
        {
            get
            {
                // Used for API calls only. Unknown falls back to French without saving the
                // setting, unlike DefineCurrentLanguage.
                var language = Logic.Settings.CurrentLanguage;

                if (language == Language.Unknown)
                {
                    language = Language.French;
                }

                return language;
            }
        }

        /// <summary>Applies UI culture when the user picked a specific locale. For unknown, follows the device.</summary>
        public static void DefineCurrentLanguage()
        {
            var language = Logic.Settings.CurrentLanguage;
            System.Globalization.CultureInfo cultureInfo;

            // An unknown language setting follows the device culture and then saves the result, so
            // later calls take the else branch. A device culture that maps to no language falls
            // back to French.
            if (language == Language.Unknown)
            {
                cultureInfo = DependencyService.Get<ILocalizerHook>().CurrentCultureInfo;

                var currentLanguage = Containers.Languages.LanguageForCulture(cultureInfo);

                if (currentLanguage == Language.Unknown)
                {
                    currentLanguage = Language.French;
                }

                // The language is limited to those the current content offers, both when it comes
                // from the device and when the user picked it.
                currentLanguage = LanguageAllowedInApplication(currentLanguage);

                if (Containers.Languages.LanguageForCulture(cultureInfo) != currentLanguage)
                {
                    cultureInfo = Containers.Languages.CultureForLanguage(currentLanguage);
                }

                Logic.Settings.CurrentLanguage = currentLanguage;
            }
            else
            {
                language = LanguageAllowedInApplication(language);

                Logic.Settings.CurrentLanguage = language;

                cultureInfo = Containers.Languages.CultureForLanguage(language);
            }

            System.Globalization.CultureInfo.CurrentUICulture = cultureInfo;
            System.Globalization.CultureInfo.CurrentCulture = cultureInfo;

#if ANDROID
            MainActivity.RefreshLocale(null);
#endif

            // This is set on every call, before the check below, and is replaced by
            // GlobalResources.ResourceManager only when the culture actually changes.
            LocalizationResourceAccessor.ResourceManager = new System.Resources.ResourceManager("MobileApp.Translations.SfPdfViewer", Application.Current.GetType().Assembly);


            // The culture is compared by NativeName, so an unchanged language does not reset the
            // resource manager or raise a language change. The first call always applies, because
            // Culture starts as null.
            if (GlobalResources.Culture == null || GlobalResources.Culture.NativeName != cultureInfo.NativeName)
            {
                GlobalResources.Culture = cultureInfo;
                LocalizationResourceAccessor.ResourceManager = GlobalResources.ResourceManager;

                NavigationState.LanguageChanged();
            }
        }

        public static Language LanguageAllowedInApplication(Language language)
        {
            // With no content loaded, or an empty language list, any language is accepted
            // unchanged.
            if (LogicState.CurrentDataContent == null || LogicState.CurrentDataContent.Languages == null ||
                LogicState.CurrentDataContent.Languages.Length == 0)
            {
                return language;
            }
            var languages = LogicState.CurrentDataContent.Languages.ToList();
            foreach (var l in languages)
            {
                if (Containers.Languages.LanguageForCulture(new System.Globalization.CultureInfo(l)) == language)
                {
                    return language;
                }
            }

            // A language the content does not list falls back to the first language in the
            // content's list. For example, with a list of "de" and "fr" and a request for Italian,
            // the result is the language mapped from "de".
            return Containers.Languages.LanguageForCulture(new System.Globalization.CultureInfo(LogicState.CurrentDataContent.Languages.ToList().First()));
        }



        /// <summary>
        /// Names are matched by file name only, after the last '/', against medias/pictures. The
        /// returned request keeps the full original name, with -1 size meaning unspecified.
        /// </summary>
        public static IList<ImageDownloadRequest> CheckMissingOfflinePictures(IList<string> pictureNames)
        {
            var missingList = new List<ImageDownloadRequest>();
            var localFolderPath = DependencyService.Get<IFileSystemHook>();

            foreach (var picture in pictureNames)
            {
                var pictureElement = picture;

                if (!string.IsNullOrEmpty(pictureElement))
                {
                    if (pictureElement.Contains('/'))
                    {
                        pictureElement = pictureElement.Substring(pictureElement.LastIndexOf('/') + 1);
                    }
                }

                if (!localFolderPath.Exists(Path.Combine("medias", "pictures"), pictureElement))
                {
                    missingList.Add(new ImageDownloadRequest { FileName = picture, Height = -1, Width = -1 });
                }
            }

            return missingList;
        }

        /// <summary>
        /// Requests are de-duplicated by name, height and width together, so the same file at two
        /// sizes is kept twice. The first occurrence wins.
        /// </summary>
        public static IList<ImageDownloadRequest> AllOfflinePictures
        {
            get
            {
                IList<ImageDownloadRequest> pictures = LogicState.CurrentDataContent.AllPictures;

                List<string> pictureNames = new List<string>();
                List<ImageDownloadRequest> uniquePictures = new List<ImageDownloadRequest>();
                foreach (ImageDownloadRequest picture in pictures)
                {
                    // Example key: "a.png_100_200". The check on a List is linear, so the cost
                    // grows with the square of the picture count.
                    string pictureName =
                        picture.FileName + "_" + picture.Height.ToString() + "_" + picture.Width.ToString();
                    if (!pictureNames.Contains(pictureName))
                    {
                        pictureNames.Add(pictureName);

                        uniquePictures.Add(picture);
                    }
                }


                return uniquePictures;
            }
        }

        public static IList<string> AllOfflineVideos => LogicState.CurrentDataContent.AllVideos;

        public static IList<string> AllOfflineSounds => LogicState.CurrentDataContent.AllSounds;

        /// <summary>
        /// Null or empty titles are returned unchanged. A page's own bar style takes precedence
        /// over the content default, and the trailing space is always appended to other titles.
        /// </summary>
        internal static string FormatBarTitle(string title, DesignStylePage designStyle = null)
        {
            if (string.IsNullOrEmpty(title))
            {
                return title;
            }

            var formattedTitle = title;

            if (designStyle != null && designStyle.Bar != null)
            {
                if (designStyle.Bar.TitleUppercase)
                {
                    formattedTitle = formattedTitle.ToUpper();
                }
            }
            else
            {
                if (LogicState.CurrentDataContent != null)
                {
                    var designStyleForm = LogicState.CurrentDataContent.DesignStyleSafe();

                    var pageDesignStyle = designStyleForm?.PageDefault;

                    if (pageDesignStyle != null && pageDesignStyle.Bar != null)
                    {
                        if (pageDesignStyle.Bar.TitleUppercase)
                        {
                            formattedTitle = formattedTitle.ToUpper();
                        }
                    }
                }
            }

            return formattedTitle + " ";
        }

        internal static int FontSizeIdiom(double phoneFontSize)
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                // Tablets double the phone size, rounded down. For example, 7.5 gives 15 on a
                // tablet and 7 on a phone.
                return (int)Math.Floor(phoneFontSize * 2);
            }
            else
            {
                return (int)Math.Floor(phoneFontSize);
            }
        }

        /// <summary>
        /// Item1 is the lowercase file name and Item2 is the typeface name. For example,
        /// "my_font.ttf" gives ("my_font.ttf", "my-font"). Null or empty input returns null.
        /// </summary>
        internal static Tuple<string, string> BuildTypeFace(string fontFile)
        {
            if (!string.IsNullOrEmpty(fontFile))
            {
                if (LogicHelper.IsCurrentPlatformiOS)
                {
                    switch (fontFile)
                    {
                        case "proxima_nova_regular.otf":
                            fontFile = "ProximaNova-Regular.otf";
                            break;
                        case "proxima_nova_alt_bold.otf":
                            fontFile = "ProximaNovaA-Bold.otf";
                            break;
                        case "proxima_nova_bold.otf":
                            fontFile = "ProximaNova-Bold.otf";
                            break;
                    }
                }

                // Only the part before the first '.' is kept, so names with extra dots are cut
                // short.
                string fontTypeFace = fontFile.Replace('_', '-').Split('.')[0];

                return new Tuple<string, string>(fontFile.ToLowerInvariant(), fontTypeFace);
            }

            return null;
        }


        internal static void RefreshNavigationAndStatusBar(DataContentPageElement element = null, Label barTextLabel = null)
        {
            var designStyle = element?.DesignStylePageSafe();

            if (designStyle == null)
            {
                designStyle = LogicState.CurrentDataContent?.DesignStyleSafe().PageDefault ?? DesignStylePage.Default;
            }

            RefreshNavigationAndStatusBar(designStyle, barTextLabel);
        }

        internal static void RefreshNavigationAndStatusBar(DesignStylePage designStyle, Label barTextLabel)
        {
            if (designStyle?.Bar == null)
            {
                return;
            }

            BarColorChangeEvent homeBarStyleData = new BarColorChangeEvent
            {
                BackgroundColor = designStyle.Bar.BackgroundColor.ConvertFromHex(),
                TextColor = designStyle.Bar.TextColor.ConvertFromHex(),
                StatusBackgroundColor = designStyle.Bar.StatusBarColor.ConvertFromHex(),
                BarTextLabel = barTextLabel
            };
            WeakReferenceMessenger.Default.Send(homeBarStyleData);
        }

        /// <summary>
        /// Returns null when the font file is not present on the device. iOS uses the typeface name
        /// and Android uses the file name.
        /// </summary>
        public static string GetFontFamily(string fontFile = null)
        {
            Tuple<string, string> fontForm =
                string.IsNullOrEmpty(fontFile) ? SpecificUiConstants.AppTypeface :
                BuildTypeFace(fontFile);

            fontForm = fontForm ?? SpecificUiConstants.AppTypeface;

            if (fontForm == null)
            {
                return null;
            }

            if (DependencyService.Get<IDeviceHook>().CheckFont(fontForm.Item1))
            {
                return DeviceOnPlatform(fontForm.Item2, fontForm.Item1);
            }

            return null;
        }

        public static View BuildImage(
            string fileSourceName, string fileSourceUri, Aspect imageAspect = Aspect.AspectFit)
        {
            var imageElement =
                new CachedImage
                {
                    Aspect = imageAspect,
                    CacheDuration = LogicConstants.ImageCacheForIconTimeSpan,
                    LoadingPlaceholder = "loading.png",
                    ErrorPlaceholder = "logo_square.png"
                };

            DefineImageSource(fileSourceName, fileSourceUri, imageElement);

            return imageElement;
        }

        internal static void DefineImageSource(
            string fileSourceName,
            string fileSourceUri, Image image)
        {
            try
            {
                // True means a local copy was found, so nothing is fetched online.
                var searchOnline = false;

                // In always-online mode the local cache is never checked.
                if (!LogicState.AlwaysOnline)
                {
                    var pictureElement = fileSourceName;

                    if (!string.IsNullOrEmpty(pictureElement))
                    {
                        if (pictureElement.Contains('/'))
                        {
                            pictureElement =
                                pictureElement.Substring(pictureElement.LastIndexOf('/') + 1);
                        }
                    }

                    var deviceHook = DependencyService.Get<IFileSystemHook>();

                    var localFilePath =
                        deviceHook.LocalBaseFolder(Path.Combine("medias",
                            "pictures"));
                    string localPictureFile = Path.Combine(localFilePath, pictureElement);

                    if (deviceHook.Exists(Path.Combine("medias",
                            "pictures"), pictureElement))
                    {
                        image.Source = ImageSource.FromFile(localPictureFile);
                        searchOnline = true;
                    }
                }

                if (!searchOnline)
                {
                    Logger.LogInfo("Download " + fileSourceUri);
                    image.Source = PictureHelper.SafeUriImageSourceForSvg(fileSourceUri);
                }
            }
            catch (Exception e)
            {
                // Failures are logged and the image keeps its previous source.
                Logger.LogError(e);
            }
        }

        /// <summary>
        /// The switch with only a default case lets break end the method early. Demo builds keep
        /// the platform font, and a missing font file leaves the label's font untouched.
        /// </summary>
        internal static void ApplyFontFamily(Label label, string fontFile = null)
        {
            if (LogicHelper.IsDemoApplication)
            {
                return;
            }
            switch (true)
            {
                default:
                    Tuple<string, string> fontForm =
                        string.IsNullOrEmpty(fontFile) ? SpecificUiConstants.AppTypeface :
                        BuildTypeFace(fontFile);

                    fontForm = fontForm ?? SpecificUiConstants.AppTypeface;

                    if (fontForm == null)
                    {
                        label.FontFamily = null;
                        break;
                    }
                    if (DependencyService.Get<IDeviceHook>().CheckFont(fontForm.Item1))
                    {
                        // Android expects the form "file#typeface".
                        label.FontFamily = DeviceOnPlatform(fontForm.Item2, fontForm.Item1 + "#" + fontForm.Item2);
                    }
                    break;
            }
        }

        /// <summary>
        /// A temporary label reuses the label logic, so the button gets the same font value,
        /// including null.
        /// </summary>
        internal static void ApplyFontFamily(Button button, string fontFile = null)
        {
            var tempLabel = new Label();

            ApplyFontFamily(tempLabel, fontFile);

            button.FontFamily = tempLabel.FontFamily;
        }

        internal static void ApplyFontFamily(Entry entry, string fontFile = null)
        {
            var tempLabel = new Label();

            ApplyFontFamily(tempLabel, fontFile);

            entry.FontFamily = tempLabel.FontFamily;
        }

        internal static void ApplyFontFamily(Editor editor, string fontFile = null)
        {
            var tempLabel = new Label();

            ApplyFontFamily(tempLabel, fontFile);

            editor.FontFamily = tempLabel.FontFamily;
        }

        internal static void ApplyFontFamily(Picker picker, string fontFile = null)
        {
            var tempLabel = new Label();

            ApplyFontFamily(tempLabel, fontFile);

            picker.FontFamily = tempLabel.FontFamily;
        }

        internal static void ApplyFontFamily(SfRadioButton radioButton, string fontFile = null)
        {
            var tempLabel = new Label();

            ApplyFontFamily(tempLabel, fontFile);

            radioButton.FontFamily = tempLabel.FontFamily;
        }

        internal static void ApplyFontFamily(SfCheckBox checkBox, string fontFile = null)
        {
            var tempLabel = new Label();

            ApplyFontFamily(tempLabel, fontFile);

            checkBox.FontFamily = tempLabel.FontFamily;
        }

        public static void TrackAnalyticsView(
            string screenName)
        {
            var tracker = DependencyService.Get<ITrackerHook>();

            tracker?.TrackViewDisplay(screenName);
        }

        public static void TrackAnalyticsEvent(
            string eventCategory, string eventName, string eventDetail)
        {
            var tracker = DependencyService.Get<ITrackerHook>();

            tracker?.TrackEvent(eventCategory, eventName, eventDetail);
        }

        public static ImageSource GetImageSource(string picturePath)
        {
            ImageSource picture;

            if (!string.IsNullOrEmpty(picturePath))
            {
                // Relative paths are prefixed with the media host. Anything starting with "http",
                // including "https", is used as is.
                if (!picturePath.StartsWith("http"))
                {
                    picturePath = LogicConstants.ApiRootForMedia + "/" + picturePath;
                }

                try
                {
                    picture = PictureHelper.SafeUriImageSourceForSvg(picturePath);
                }
                catch (UriFormatException)
                {
                    picture = null;
                }
            }
            else
            {
                return null;
            }

            return picture;
        }

        public static void ChangeStatusBarBackgroundColor(Color statusBarBackgroundColor)
        {
            // iOS is limited to major version 11 and above. VersionString must parse as a Version,
            // or this throws.
            if (LogicHelper.IsCurrentPlatformAndroid || (LogicHelper.IsCurrentPlatformiOS && new Version(DeviceInfo.Current.VersionString).Major >= 11))
            {
                InitialPage.LoadingDebugLog("App.ChangeStatusBarBackgroundColor.StatusBar.SetColor");

                StatusBar.SetColor(statusBarBackgroundColor);

#if ANDROID
                WindowInsetsListener.StatusColor = statusBarBackgroundColor;
#endif

                // Light backgrounds, with a luminosity above 0.6, get dark status icons.
                var darkStatusIcons = statusBarBackgroundColor.GetLuminosity() > 0.6;

                InitialPage.LoadingDebugLog("App.ChangeStatusBarBackgroundColor.StatusBar.SetStyle");

                StatusBar.SetStyle(darkStatusIcons ? StatusBarStyle.DarkContent : StatusBarStyle.LightContent);

                InitialPage.LoadingDebugLog("App.ChangeStatusBarBackgroundColor.StatusBar.SetStyle done");
            }
        }

        /// <summary>Vertically expanding content view with clipping.</summary>
        public static View EmptyExpandableView()
        {
            return new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true
            };
        }

        public static void ImplementNextFocus(List<Entry> formEntries, Button submitButton)
        {
            Entry previousElement = null;

            foreach (var element in formEntries)
            {
                if (element.IsEnabled)
                {
                    element.ReturnType = ReturnType.Next;

                    if (previousElement != null)
                    {
                        // The handler captures previousElement and element as they are on this
                        // pass, so each entry moves focus to the next enabled entry, not to the
                        // last one. Disabled entries are skipped and take no part in the chain.
                        previousElement.Completed += (sender, args) =>
                        {
                            // Toggling IsEnabled off and on before moving focus makes the current
                            // entry give up its focus first.
                            previousElement.IsEnabled = false;
                            previousElement.IsEnabled = true;
                            element.Focus();
                        };
                    }

                    previousElement = element;
                }
            }

            // The last enabled entry submits the form instead of moving on, but only when a button
            // with a command exists and at least one entry is enabled. Otherwise the last entry
            // keeps ReturnType.Next with no Completed handler.
            if (submitButton != null && submitButton.Command != null && previousElement != null)
            {
                previousElement.ReturnType = ReturnType.Send;
                previousElement.Completed += (sender, args) => submitButton.Command.Execute(null);
            }
        }

        public static INavigation SafeNavigation()
        {
            // Starts from the root navigation page and goes down into the top page's own
            // navigation, or into the current shell item. It can return null.
            var navigation = NavigationState.NavigationPage?.Navigation;

            if (navigation != null)
            {
                var navigationStack = navigation.NavigationStack;

                var navigationStackCount = NavigationHelper.NavigationStackSafeCount(navigation);

                if (navigationStack != null && navigationStackCount > 0)
                {
                    var topPage = NavigationHelper.NavigationStackSafeLast(navigation);

                    if (topPage is ContentPageExtended page)
                    {
                        navigation = page.Navigation;
                    }
                    else if (topPage is NavigationMenu navigationMenu)
                    {
                        if (navigationMenu.CurrentItem != null)
                        {
                            navigation = navigationMenu.CurrentItem.Navigation;
                        }
                    }
                }
            }

            return navigation;
        }

        public static Page SafeTopPage()
        {
            return NavigationState.NavigationPage;
        }

        /// <summary>
        /// The first value is for iOS and the second for Android. Unknown sizes fall back to 16 on
        /// iOS and 14 on Android. targetElement is not used.
        /// </summary>
        public static double NamedSizeValue(NamedSizeCustom namedSize, Type targetElement)
        {
            if (namedSize == NamedSizeCustom.Micro)
            {
                return UiHelper.DeviceOnPlatform(11, 9);
            }
            else if (namedSize == NamedSizeCustom.Small)
            {
                return UiHelper.DeviceOnPlatform(13, 12);
            }
            else if (namedSize == NamedSizeCustom.Medium)
            {
                return UiHelper.DeviceOnPlatform(17, 16);
            }
            else if (namedSize == NamedSizeCustom.Large)
            {
                return UiHelper.DeviceOnPlatform(19, 18);
            }
            else
            {
                return UiHelper.DeviceOnPlatform(16, 14);
            }
        }

        public static void SetHasNavigationBarSafe(BindableObject page, bool value)
        {
            if (page == null)
            {
                return;
            }

            NavigationPage.SetHasNavigationBar(page, value);
        }

        /// <summary>
        /// On Android with a shell, the visibility is set on the shell menu itself. On iOS it is
        /// set on the page, and the page is not checked for null there.
        /// </summary>
        public static void SetHasNavigationBarSafeWithShell(BindableObject page, bool value)
        {
            if (LogicHelper.IsCurrentPlatformAndroid)
            {
                if (NavigationState.NavigationMenu != null)
                {
                    Shell.SetNavBarIsVisible(NavigationState.NavigationMenu, value);
                }
                else if (page != null)
                {
                    NavigationPage.SetHasNavigationBar(page, value);
                }
            }
            else if (LogicHelper.IsCurrentPlatformiOS)
            {
                if (NavigationState.NavigationMenu != null)
                {
                    Shell.SetNavBarIsVisible(page, value);
                }
                else
                {
                    NavigationPage.SetHasNavigationBar(page, value);
                }
            }
        }

        /// <summary>
        /// Follows the same split as the navigation bar: on Android the shell menu is targeted, on
        /// iOS the page.
        /// </summary>
        public static void SetHasBackButtonSafeWithShell(Page page, bool value)
        {
            if (LogicHelper.IsCurrentPlatformAndroid)
            {
                if (NavigationState.NavigationMenu != null)
                {
                    Shell.SetBackButtonBehavior(NavigationState.NavigationMenu, new BackButtonBehavior() { IsEnabled = value });
                }
                else
                {
                    if (page != null)
                    {
                        NavigationPage.SetHasBackButton(page, value);
                    }
                }
            }
            else if (LogicHelper.IsCurrentPlatformiOS)
            {
                if (NavigationState.NavigationMenu != null)
                {
                    Shell.SetBackButtonBehavior(page, new BackButtonBehavior() { IsEnabled = value });
                }
                else
                {
                    if (page != null)
                    {
                        NavigationPage.SetHasBackButton(page, value);
                    }
                }
            }
        }

        /// <summary>
        /// Uses Swiss French for names and dates but takes its number format from Swiss German.
        /// </summary>
        internal static System.Globalization.CultureInfo FrenchCultureFormat()
        {
            var result = new System.Globalization.CultureInfo("fr-CH");

            var baseCulture = System.Globalization.CultureInfo.CreateSpecificCulture("de-CH");

            result.NumberFormat = baseCulture.NumberFormat;

            return result;
        }

        /// <summary>
        /// Only the stroke changes between the Normal and Focused states.
        /// </summary>
        internal static Style SfTextInputLayoutStyle(Microsoft.Maui.Graphics.Color normalColor, Microsoft.Maui.Graphics.Color focusedColor)
        {
            var visualStates = new VisualStateGroupList();
            var groups = new VisualStateGroup() { Name = "CommonStates" };

            var commonStateNormal = new VisualState() { Name = "Normal" };
            var setNormal = new Setter
            {
                Property = SfTextInputLayout.StrokeProperty,
                Value = normalColor
            };
            commonStateNormal.Setters.Add(setNormal);

            var commonStateFocused = new VisualState() { Name = "Focused" };
            var setFocused = new Setter
            {
                Property = SfTextInputLayout.StrokeProperty,
                Value = focusedColor
            };
            commonStateFocused.Setters.Add(setFocused);

            groups.States.Add(commonStateNormal);
            groups.States.Add(commonStateFocused);

            visualStates.Add(groups);

            var style = new Style(typeof(SfTextInputLayout))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = VisualStateManager.VisualStateGroupsProperty,
                        Value = visualStates
                    }
                }
            };
            return style;
        }

        /// <summary>1×1 grid host filling its parent.</summary>
        internal static Grid GridSimpleFill()
        {
            return new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };
        }

        /// <summary>Detach previous host then assign.</summary>
        public static void SafeChangeContentViewContent(ContentView contentView, View newContent)
        {
            // A view can have only one parent, so it is first detached from any ContentView that
            // still hosts it; assigning it to a second host while still attached would fail or
            // leave two hosts pointing at the same view.
            if (newContent != null && newContent.Parent is ContentView previousContentView)
            {
                previousContentView.Content = null;
            }

            if (newContent != null)
            {
                // Clears the parent for hosts that are not a ContentView as well, so the
                // assignment below always starts from a detached view. A null newContent simply
                // empties the target.
                newContent.Parent = null;
            }

            contentView.Content = newContent;
        }

        /// <summary>
        /// A null parent also counts as having only one child.
        /// </summary>
        internal static bool ParentHasOnlyOneChild(object parent)
        {
            return parent == null || parent is SimpleStackPage ||
                   parent is NewsContentPage || parent is SimpleScrollStackPage;
        }

        internal static void CollectionViewSetHeader(CollectionView collectionView, View headerView)
        {
            collectionView.Header = headerView;
        }

        /// <summary>
        /// The platform keyboard hide always runs. The toolkit hide is awaited only for
        /// EntryDefault fields while the soft input is showing.
        /// </summary>
        public static async Task ForceHideKeyboard(FocusEventArgs e)
        {
            DependencyService.Get<IDeviceHook>().HideKeyboard();

            var entry = e.VisualElement as EntryDefault;

            if (entry != null)
            {
                var isSoftInputShowing = entry.IsSoftInputShowing();

                if (isSoftInputShowing)
                {
                    await entry.HideSoftInputAsync(CancellationToken.None);
                }
            }
        }

        public static void DisplayAlertPlatform(string title, string message, System.Action continueAction)
        {
            var deviceNativeHook = DependencyService.Get<IDeviceHook>();

            deviceNativeHook?.DisplayAlert(title, message, continueAction);
        }

        public static Thickness SafeArea { get; set; } = new Thickness(0);

    }
}
