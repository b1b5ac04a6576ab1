/*
 * Acts as the startup page: it shows a splash image, then decides which DataContent to load.
 * Online, it asks the server for the data version and compares the returned hash, plus language
 * and login state, with the stored one; it then either downloads the full content or reads the
 * saved datacontent.json. Offline or on failure, it falls back to the saved file and then to the
 * bundled asset. Loaded content becomes LogicState.CurrentDataContent, its media are downloaded
 * unless always-online mode is active, and then the main page is opened. Server replies come back
 * through the IApiCallerDone callbacks, which switch on the call kind.
 */
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Extension;
#region using framework
using MobileApp.Resources;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Ui.Helper;
using MobileApp.Logic.Service;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Ui.Platform;
using Newtonsoft.Json;
using System;
using System.Globalization;
using MobileApp.Helpers;
using Plugin.Connectivity;
using MobileApp.Specific;
using MobileApp.Specific.Common;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml.Internals;
using MobileApp.Common.Enums;
using Xamarin.Forms;
using MobileApp.Specific.Ui;
using MobileApp.Specific.Resources;
#endregion

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Implements IApiCallerDone so that pageBase can route the outcome of each enqueued call back
    /// here: CallResultOk for accepted replies, CallInvalidResult for rejected ones, and TaskDone
    /// for completion.
    /// </summary>
    public class InitialPage : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Owns the waiting indicator, the progress dialog and the call queue used by this page; it
        /// is created in the constructor and shared with mediaDownloader.
        /// </summary>
        PageBase pageBase;
        /// <summary>
        /// Downloads media after content is loaded. Its IsDownloadCancelled flag is set both when
        /// the user confirms a cancel and after a finished download.
        /// </summary>
        MediaDownloader mediaDownloader;
        readonly AnalyticsTrackingHelper analyticsTrackers = AnalyticsTrackingHelper.SharedAnalyticsTrackingHelper;

        public InitialPage() : base(DesignStylePage.Default)
        {
            BackgroundColor = SpecificUiConstants.DefaultBackgroundColor;
            IsInitialPage = true;
            DesignStyle styles = DesignStyle.Default;
            pageBase = new PageBase(this, true, styles.PageDefault);
            mediaDownloader = new MediaDownloader(pageBase);
            // A cancel on the progress dialog goes through a confirmation prompt instead of acting
            // at once.
            pageBase.ProgressDialogHook.Cancelled += ProgressDialogHook_Cancelled;

            Grid grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = SpecificCommonConstants.CurrentApplicationBackgroundColor,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = 0
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            DependencyService.Get<IDeviceHook>().StatusBarHeight();

            Image initialPageBackground = null;
            // Square launch screens show a centered logo of fixed size (250 on Android, 200
            // elsewhere). Otherwise a full-screen picture, named Default on iOS and logo
            // elsewhere, fills the grid.
            if (SpecificCommonConstants.HasSquareLaunchScreen)
            {
                initialPageBackground = new Image
                {
                    Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, 20, 0, 0) : 0,
                    Source = SpecificCommonConstants.GetCenterLogoName,
                    WidthRequest = Device.RuntimePlatform == Device.Android ? 250 : 200,
                    HeightRequest = Device.RuntimePlatform == Device.Android ? 250 : 200,
                    Aspect = Device.RuntimePlatform == Device.Android ? Aspect.Fill : Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                };
            }
            else
            {
                string imageName = Device.RuntimePlatform == Device.iOS
                                                 ? "Default"
                                                 : "logo";
                initialPageBackground = new Image
                {
                    Margin = 0,
                    Source = PlatformHelper.Picture(imageName, imageName, imageName, true, null),
                    Aspect = Device.RuntimePlatform == Device.Android ? Aspect.Fill : Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
            }
            // On Android API 23 or later, unless the splash should fill the screen, the image is
            // centered and fitted into a 320 by 568 box, overriding the sizes set in either branch
            // above.
            if (Device.RuntimePlatform == Device.Android && DependencyService.Get<IDeviceHook>().SdkInt() >= 23 && SpecificUiConstants.SplashScreenFillScreen == false)
            {
                initialPageBackground.Aspect = Aspect.AspectFit;
                initialPageBackground.VerticalOptions = LayoutOptions.Center;
                initialPageBackground.HorizontalOptions = LayoutOptions.Center;
                initialPageBackground.WidthRequest = 320;
                initialPageBackground.HeightRequest = 568;
            }

            grid.Children.Add(initialPageBackground);

            Content = pageBase.PreparePanel(grid, true);

            // wait a little to be sure all events are attached
            Task.Delay(50).ContinueWith(task =>
            {
                // The continuation may run off the UI thread, so the page work is marshalled back
                // to the main thread before it touches the page or starts the API call.
                Device.BeginInvokeOnMainThread(() =>
                {
                    pageBase.OnAppearing();

                    ApiAccessWithHttpWebRequest();

                    // Android takes the device's default status bar color; other platforms convert
                    // the default design style's hex status bar color.
                    if (Device.RuntimePlatform == Device.Android)
                        UiHelper.ChangeStatusBarBackgroundColor(DependencyService.Get<IDeviceHook>().DefaultStatusBarColor);
                    else
                        UiHelper.ChangeStatusBarBackgroundColor(MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(MobileApp.Common.ApiContainer.DesignStyle.Default.Bar.StatusBarColor));
                });
            });
        }

        /// <summary>
        /// Asks the user to confirm the cancel. Yes sets the downloader's cancel flag; No calls
        /// Resume on the progress dialog. The UWP back button also calls it with null arguments,
        /// which are never read.
        /// </summary>
        void ProgressDialogHook_Cancelled(object sender, System.EventArgs e)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                var answer = await DisplayAlert(GlobalResources.GlobalConfirm, GlobalResources.DownloadCancelConfirm, GlobalResources.Yes, GlobalResources.No);
                if (answer == true)
                {
                    if (mediaDownloader != null)
                        mediaDownloader.IsDownloadCancelled = true;
                }
                else
                {
                    if (pageBase != null && pageBase.ProgressDialogHook != null)
                        pageBase.ProgressDialogHook.Resume();
                }
            });
        }

        /// <summary>
        /// Start of the loading sequence. Offline and without always-online mode, it loads the
        /// saved content with the bundled asset as fallback. Otherwise it enqueues a DataVersion
        /// call, whose reply arrives in CallResultOk or CallInvalidResult.
        /// </summary>
        async void ApiAccessWithHttpWebRequest()
        {
            pageBase.ShowWaiting();

            // no connexion
            if (!CrossConnectivity.Current.IsConnected && !LogicState.AlwaysOnline)
            {
                await LoadLocalDataContent(true);
                return;
            }

            // verifier le hash du datacontent
            var callerWaiting = new CallerWaiting(CallKind.DataVersion, UiHelper.LanguageForApiCall, true, UiHelper.DeviceId, UiHelper.DeviceName);
            await pageBase.EnqueueCaller(callerWaiting);

        }

        /// <summary>
        /// The completion notice is only forwarded; if pageBase is null nothing happens.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            this.pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// A failed media download marks the whole download as cancelled and opens the main page
        /// with the content already loaded. A failed version or content call keeps the saved
        /// content, falling back to the bundled asset. Other call kinds are ignored.
        /// </summary>
        public async void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            // invalid responseBody or status code, but still a response from the server
            if (callerWaiting.CallKind == CallKind.DownloadPicture || callerWaiting.CallKind == CallKind.DownloadVideo || callerWaiting.CallKind == CallKind.DownloadSound)
            {
                UiHelper.BeginInvokeOnMainThreadSafe(() =>
                {
                    pageBase?.HideWaiting();
                    pageBase?.ProgressDialogHook.Hide();
                    mediaDownloader.IsDownloadCancelled = true;
                    OpenMainPage();
                });
            }
            else if (callerWaiting.CallKind == CallKind.None ||
                     callerWaiting.CallKind == CallKind.DataVersion ||
                     callerWaiting.CallKind == CallKind.GetDemoApp ||
                     callerWaiting.CallKind == CallKind.GetApp)
            {
                // garder anciens DataContent
                await LoadLocalDataContent(true);
            }
        }

        /// <summary>
        /// Decides the next step from each accepted reply: every case either enqueues a further
        /// call or ends in loading content, which leads on to media download and the main page.
        /// </summary>
        public async void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            switch (callerWaiting.CallKind)
            {
                case CallKind.DataVersion:
                    var dataVersion = result as MobileApp.Common.ApiContainer.DataVersion;
                    string currentHash = Settings.DataContentVersion;
                    // The check time is recorded whether or not the content changed.
                    Settings.LastDataContentHashCheck = DateTime.UtcNow;
                    // The stored version is the server hash with the language and login flag
                    // appended, as written by LoadDataContent. For example, hash "abc", language
                    // text "fr" and not logged in give "abcfrFalse", so a change of language or
                    // login also forces a full download. A null reply counts as changed.
                    if (dataVersion == null || currentHash != dataVersion.Hash + callerWaiting.Language.ToString() + Settings.IsLoggedIn.ToString())
                    {
                        // redownload the new one
                        var callerWaiting2 = new CallerWaiting(LogicHelper.IsDemoApplication ? CallKind.GetDemoApp : CallKind.GetApp, UiHelper.LanguageForApiCall);
                        await pageBase.EnqueueCaller(callerWaiting2);
                    }
                    else
                    {
                        // not changed : open local file
                        await LoadLocalDataContent(false);
                    }
                    break;

                case CallKind.GetDemoApp:
                    var demoDataContent = result as DataContent;
                    // An Id above zero is treated as valid content, and that Id is remembered as
                    // the current demo application.
                    if (demoDataContent != null && demoDataContent.Id > 0)
                    {
                        await SaveAndLoadDataContent(demoDataContent);
                        Settings.CurrentDemoApplication = demoDataContent.Id;
                        pageBase?.HideWaiting();
                    }
                    else
                    {
                        // A rejected demo switches off demo and account mode, retries as the
                        // regular app, then shows the invalid-credentials message on the UI
                        // thread.
                        Settings.IsDemo = false;
                        Settings.IsAccountApp = false;
                        // new calling
                        var callerWaiting2 = new CallerWaiting(CallKind.GetApp, UiHelper.LanguageForApiCall);
                        await pageBase.EnqueueCaller(callerWaiting2);
                        UiHelper.BeginInvokeOnMainThreadSafe(() =>
                        {
                            DisplayAlert(null, SpecificResourcesAccessor.GetString("DemoInvalidUserOrPassword"), GlobalResources.Ok);
                        });
                    }
                    break;

                case CallKind.GetApp:
                    var dataContent = result as DataContent;
                    // An invalid GetApp result falls back to the saved or bundled DataContent.
                    if (dataContent != null && dataContent.Id > 0)
                    {
                        await SaveAndLoadDataContent(dataContent);
                        // The regular app's Id is stored in the same CurrentDemoApplication
                        // setting.
                        Settings.CurrentDemoApplication = dataContent.Id;
                        pageBase?.HideWaiting();
                    }
                    else
                    {
                        await LoadLocalDataContent(true);
                    }
                    break;

                case CallKind.DownloadPicture:
                case CallKind.DownloadVideo:
                case CallKind.DownloadSound:
                    // Each finished media file is reported to the downloader; the dialog is hidden
                    // and the main page opened only when it reports true.
                    bool downloadFinished = await mediaDownloader.FileDownloaded(callerWaiting);
                    if (downloadFinished)
                    {
                        pageBase?.HideWaiting();
                        UiHelper.BeginInvokeOnMainThreadSafe(() =>
                        {
                            pageBase.ProgressDialogHook.Hide();
                            OpenMainPage();
                        });
                    }
                    break;

                // Route results need no handling on this page.
                case CallKind.GetMapRoute:
                default:
                    break;
            }
        }

        /// <summary>
        /// Prefers the saved datacontent.json. If that is missing or unreadable and the flag is
        /// false, a fresh GetApp call is enqueued and false returned. If the flag is true, the
        /// bundled asset is used instead, and false comes back only when that also fails to decode;
        /// then nothing is loaded and the main page is not opened from here.
        /// </summary>
        async Task<bool> LoadLocalDataContent(bool readFromAssetsInCaseOfError)
        {
            DataContent localDataContent = DecodeDataContentSafe(await ReadLocalDataContent());
            if (localDataContent != null)
            {
                LoadDataContent(localDataContent);
            }
            else
            {
                if (!readFromAssetsInCaseOfError)
                {
                    // redownload the new one
                    var callerWaiting = new CallerWaiting(CallKind.GetApp, UiHelper.LanguageForApiCall);
                    await pageBase.EnqueueCaller(callerWaiting);
                    return false;
                }

                // use offline demo file
                DataContent assetDataContent = DecodeDataContentSafe(await ReadAssetsDataContent());
                if (assetDataContent == null)
                    return false;
                LoadDataContent(assetDataContent);
            }
            return true;
        }

        /// <summary>
        /// Returns null for null, empty or undeserializable text, logging any exception, so callers
        /// need only a null check.
        /// </summary>
        static DataContent DecodeDataContentSafe(string json)
        {
            DataContent result = null;
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    result = JsonConvert.DeserializeObject<DataContent>(json);
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when the saved file does not exist, which LoadLocalDataContent treats like
        /// unreadable content.
        /// </summary>
        static async Task<string> ReadLocalDataContent()
        {
            var fileSystemHook = DependencyService.Get<IFileSystemHook>();
            if (fileSystemHook.Exists(string.Empty, "datacontent.json"))
                return await fileSystemHook.ReadTextAsync(string.Empty, "datacontent.json");
            return null;
        }

        /// <summary>
        /// Reads the copy of datacontent.json that ships with the app.
        /// </summary>
        static async Task<string> ReadAssetsDataContent()
        {
            return await DependencyService.Get<IFileSystemHook>().ReadAssetsTextAsync(string.Empty, "datacontent.json");
        }

        /// <summary>
        /// A failed save is swallowed and the content is still loaded, so this session runs on it
        /// while the next start finds the old file or none. Always returns true.
        /// </summary>
        async Task<bool> SaveAndLoadDataContent(DataContent dataContent)
        {
            var fileSystemHook = DependencyService.Get<IFileSystemHook>();
            try
            {
                string newJsonDataContent = JsonConvert.SerializeObject(dataContent);
                await fileSystemHook.WriteTextAsync(string.Empty, "datacontent.json", newJsonDataContent);
            }
            catch (Exception)
            {
            }

            LoadDataContent(dataContent);
            return true;
        }

        /// <summary>
        /// Collects the top-level element of every filtered page, which may be null, and scans them
        /// for upcoming events.
        /// </summary>
        static void BuildNextEventsList()
        {
            var events = new DataContentPageElement[LogicState.CurrentDataContent.FilteredPages.Count()];

            for (int i = 0; i < events.Length; i++)
            {
                events[i] = LogicState.CurrentDataContent.FilteredPages[i].Element;
            }
            FindEvents(events);
        }

        /// <summary>
        /// Walks the elements recursively, descending into List and Grid children. For each element
        /// with a date in the future, the first such date in Value order is formatted as twelve
        /// digits from year to minute, then a dot and the element Id are added to form the key.
        /// Dictionary.Add throws if the same key is added twice.
        /// </summary>
        static void FindEvents(DataContentPageElement[] childs)
        {
            if (childs == null || !childs.Any())
                return;
            foreach (var element in childs)
            {
                if (element != null)
                {
                    if (element.Dates != null)
                    {
                        if (element.Dates.Any(d => d.ValueDateTimeParsed.HasValue && d.ValueDateTimeParsed.Value > DateTime.Now))
                        {
                            DataContentDate nextElement = element.Dates.OrderBy(d => d.Value).First(d => d.ValueDateTimeParsed.HasValue && d.ValueDateTimeParsed.Value > DateTime.Now);
                            LogicState.NextEvents.Add($"{nextElement.ValueDateTimeParsed.Value.ToString("yyyyMMddHHmm")}.{element.Id}", element);
                        }
                    }

                    if (element.Type == (int)ElementType.List || element.Type == (int)ElementType.Grid)
                    {
                        FindEvents(element.Childs);
                    }
                }
            }
        }

        /// <summary>
        /// Installs the content globally and stores its version string in the format CallResultOk
        /// compares. It then either downloads media or, in always-online mode or offline, opens the
        /// main page directly.
        /// </summary>
        void LoadDataContent(DataContent dataContent)
        {
            LogicState.CurrentDataContent = dataContent;

            // reset always online
            Settings.AlwaysOnlineForceDisabled = MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.IsTimeClockMode;

            // inerit language immediatly (for downloader stage)
            UiHelper.DefineCurrentLanguage();

            // Read after DefineCurrentLanguage, so the stored version carries the language just
            // defined.
            Settings.DataContentVersion = dataContent.Hash + UiHelper.LanguageForApiCall.ToString() + Settings.IsLoggedIn.ToString();

            // download media
            if (!LogicState.AlwaysOnline)
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    OpenMainPage();
                }
                else
                {
                    // The progress dialog is driven on the UI thread. Once DownloadAllMedias
                    // reports finished, the dialog is hidden and the cancel flag set before the
                    // main page opens.
                    UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                    {
                        if (pageBase != null)
                        {
                            pageBase.ProgressDialogHook.Show(GlobalResources.DownloadInProgress, GlobalResources.Medias, false, true);
                            bool finished = await mediaDownloader.DownloadAllMedias();
                            if (finished)
                            {
                                pageBase.ProgressDialogHook.Hide();
                                mediaDownloader.IsDownloadCancelled = true;
                                OpenMainPage();
                            }
                        }
                        else
                        {
                            OpenMainPage();
                        }
                    });
                }
            }
            else
            {
                OpenMainPage();
            }
        }

        /// <summary>
        /// Resets the next-events list and rebuilds it only for the CO2 application. It then hands
        /// the "menu.startmenu" element to App as the start element and calls OpenMainPage with
        /// true only on the first launch; later launches, or a missing start menu, pass false.
        /// </summary>
        static void OpenMainPage()
        {
            LogicState.NextEvents = new Dictionary<string, DataContentPageElement>();
            UiHelper.BeginInvokeOnMainThreadSafe(() =>
            {
                if (LogicHelper.CurrentApplication == SpecificApplication.CO2)
                {
                    BuildNextEventsList();
                }

                var dataContentPageElement = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "menu.startmenu", false);
                if (dataContentPageElement != null && dataContentPageElement.Element != null)
                {
                    ((App)Application.Current).MainStartDataContentPageElement = dataContentPageElement.Element;
                    if (!((App)Application.Current).AppAlreadyLaunched)
                    {
                        ((App)Application.Current).OpenMainPage(true, false);
                    }
                    else
                    {
                        ((App)Application.Current).OpenMainPage(false, false);
                    }
                }
                else
                {
                    ((App)Application.Current).OpenMainPage(false, false);
                }
            });
        }

        /// <summary>
        /// Returns the same fixed address for every caller.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri(string.Format(CultureInfo.InvariantCulture, "http://www.telrevio.ch/", UiHelper.LanguageForApiCall));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.pageBase?.OnAppearing();
            this.mediaDownloader?.OnAppearing();

            // On iOS 11 and later the page's safe-area insets are stored in UiHelper.SafeArea.
            if (Device.RuntimePlatform == Device.iOS && DeviceInfo.Version.Major >= 11)
                UiHelper.SafeArea = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
        }

        /// <summary>
        /// Forwarded to pageBase and the downloader, in the same way as OnAppearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.pageBase?.OnDisappearing();
            this.mediaDownloader?.OnDisappearing();
        }

        /// <summary>
        /// On UWP, pressing back while media are downloading opens the cancel confirmation, and
        /// true is returned to consume the press; otherwise the default result stands.
        /// </summary>
        protected override bool BackButtonPressedHook(bool defaultResult)
        {
            if (Device.RuntimePlatform == Device.UWP && mediaDownloader.IsBusy)
            {
                ProgressDialogHook_Cancelled(null, null);
                return true;
            }

            return defaultResult;
        }
    }
}
