using MobileApp.Common.ApiContainer;
using MobileApp.Specific;
using MobileApp.Specific.Common;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Ui;
using Newtonsoft.Json;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Start screen of the MAUI generation (App's first page): compares the server's hash of the content with
    /// the one saved, loads the saved content or downloads it (GetApp / GetDemoApp), downloads its media, then
    /// has App open the main page, as the Xamarin.Forms generation's InitialPage does. LoadingDebugLog keeps
    /// the steps of the loading; a failed start saves them (Settings.InitialPageLastLoadingError).
    /// </summary>
    public class InitialPage : ContentPageExtended, IApiCallerDone
    {
        private const string DataContentFile = LogicConstants.FileNameDataContent;
        private static readonly List<string> LoadingSteps = new List<string>();

        private readonly PageBase pageBase;
        private readonly MediaDownloader mediaDownloader;

        public InitialPage() : base(null, DesignStylePage.Default)
        {
            BackgroundColor = SpecificUiConstants.DefaultBackgroundColor;
            pageBase = new PageBase(this, true, DesignStyle.Default.PageDefault);
            mediaDownloader = new MediaDownloader(pageBase);
            pageBase.ProgressDialogCancelled += ProgressDialogCancelled;
            lock (LoadingSteps)
            {
                LoadingSteps.Clear();
            }

            var grid = new Grid { BackgroundColor = SpecificCommonConstants.CurrentApplicationBackgroundColor };
            grid.Add(new Image
            {
                Source = SpecificCommonConstants.GetCenterLogoName,
                WidthRequest = 250,
                HeightRequest = 250,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            });
            Content = pageBase.PreparePanel(grid, true);

            // A short wait, so the page's events are attached before the first call.
            Task.Delay(50).ContinueWith(task => UiHelper.BeginInvokeOnMainThreadSafe(() =>
            {
                pageBase.OnAppearing();
                CheckDataContentVersion();
                UiHelper.ChangeStatusBarBackgroundColor(DesignStyleHelper.ConvertFromHex(DesignStyle.Default.Bar.StatusBarColor));
            }));
        }

        /// <summary>
        /// A step of the start (the pages and elements built, the calls' results): written to the log and kept
        /// until the start ends.
        /// </summary>
        public static void LoadingDebugLog(string message)
        {
            Logger.LogDebug("Loading: " + message);
            lock (LoadingSteps)
            {
                LoadingSteps.Add(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message);
            }
        }

        /// <summary>
        /// The result of a call of the start page, as a loading step.
        /// </summary>
        public static void LogTaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            LoadingDebugLog($"InitialPage.TaskDone {callerWaiting?.CallKind} result={(result != null)} exception={raisedException?.Message ?? "none"}");
        }

        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase.TaskDone(callerWaiting, result, raisedException);
        }

        public async void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting.CallKind == CallKind.DownloadPicture || callerWaiting.CallKind == CallKind.DownloadVideo || callerWaiting.CallKind == CallKind.DownloadSound)
            {
                pageBase.HideWaiting();
                pageBase.ProgressDialogHide();
                mediaDownloader.IsDownloadCancelled = true;
                OpenMainPage();
            }
            else if (callerWaiting.CallKind == CallKind.DataVersion || callerWaiting.CallKind == CallKind.GetDemoApp || callerWaiting.CallKind == CallKind.GetApp)
            {
                // The server could not be asked: the content saved last time.
                await LoadLocalDataContent(true);
            }
        }

        public async void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            switch (callerWaiting.CallKind)
            {
                case CallKind.DataVersion:
                    var dataVersion = result as DataVersion;
                    Settings.LastDataContentHashCheck = DateTime.UtcNow;
                    // The version saved is hash + language + login state (LoadDataContent): a change of any of
                    // them downloads the content again.
                    if (dataVersion == null || Settings.DataContentVersion != dataVersion.Hash + callerWaiting.Language.ToString() + Settings.IsLoggedIn.ToString())
                    {
                        await pageBase.EnqueueCaller(new CallerWaiting(LogicHelper.IsDemoApplication ? CallKind.GetDemoApp : CallKind.GetApp, UiHelper.LanguageForApiCall, false));
                    }
                    else
                    {
                        await LoadLocalDataContent(false);
                    }

                    break;

                case CallKind.GetDemoApp:
                    if (result is DataContent demoDataContent && demoDataContent.Id > 0)
                    {
                        Settings.CurrentDemoApplication = demoDataContent.Id;
                        await SaveAndLoadDataContent(demoDataContent);
                    }
                    else
                    {
                        // No such demo: the app of this build.
                        Settings.IsDemo = false;
                        Settings.IsAccountApp = false;
                        await pageBase.EnqueueCaller(new CallerWaiting(CallKind.GetApp, UiHelper.LanguageForApiCall, false));
                        await DisplayAlert(null, SpecificResourcesAccessor.GetString("DemoInvalidUserOrPassword"), GlobalResources.Ok);
                    }

                    break;

                case CallKind.GetApp:
                    if (result is DataContent dataContent && dataContent.Id > 0)
                    {
                        Settings.CurrentDemoApplication = dataContent.Id;
                        await SaveAndLoadDataContent(dataContent);
                    }

                    break;

                case CallKind.DownloadPicture:
                case CallKind.DownloadVideo:
                case CallKind.DownloadSound:
                    // True once the last file is there, so the main page opens once.
                    if (await mediaDownloader.FileDownloaded(callerWaiting))
                    {
                        pageBase.HideWaiting();
                        pageBase.ProgressDialogHide();
                        OpenMainPage();
                    }

                    break;
            }
        }

        public Uri AlternativeWebpage(CallerWaiting callerWaiting) => new Uri("http://www.telrevio.ch/");

        protected override void OnAppearing()
        {
            base.OnAppearing();
            pageBase.OnAppearing();
        }

        /// <summary>
        /// The calls stop once the page is gone; its progress popup only covers it (MAUI sends it Disappearing
        /// then), so the downloads go on below it.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();
            pageBase.OnDisappearing();
        }

        private async void CheckDataContentVersion()
        {
            pageBase.ShowWaiting();
            LoadingDebugLog("InitialPage.CheckDataContentVersion");
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet && !LogicState.AlwaysOnline)
            {
                await LoadLocalDataContent(true);
                return;
            }

            // The device's language first, so the content is asked for in the language it is then shown in.
            UiHelper.DefineCurrentLanguage();
            await pageBase.EnqueueCaller(new CallerWaiting(CallKind.DataVersion, UiHelper.LanguageForApiCall, true, UiHelper.DeviceId, UiHelper.DeviceName));
        }

        private void ProgressDialogCancelled(object sender, EventArgs e)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                // Yes stops the download; no goes on with it.
                if (await DisplayAlert(GlobalResources.GlobalConfirm, GlobalResources.DownloadCancelConfirm, GlobalResources.Yes, GlobalResources.No))
                {
                    mediaDownloader.IsDownloadCancelled = true;
                }
                else
                {
                    pageBase.ProgressDialogResume(this, DesignStyle.Default.PageDefault);
                }
            });
        }

        /// <summary>
        /// The content saved last time; without one, it is downloaded (readFromAssetsInCaseOfError false) or the
        /// content bundled with the app is used.
        /// </summary>
        private async Task LoadLocalDataContent(bool readFromAssetsInCaseOfError)
        {
            var fileSystemHook = DependencyService.Get<IFileSystemHook>();
            var localDataContent = Decode(fileSystemHook.Exists(string.Empty, DataContentFile) ? await fileSystemHook.ReadTextAsync(string.Empty, DataContentFile) : null);
            if (localDataContent != null)
            {
                LoadDataContent(localDataContent);
            }
            else if (!readFromAssetsInCaseOfError)
            {
                await pageBase.EnqueueCaller(new CallerWaiting(CallKind.GetApp, UiHelper.LanguageForApiCall, false));
            }
            // A bundled file that is missing (Android's asset manager throws for it) is no content.
            else if (Decode(await fileSystemHook.ReadAssetsTextAsync(string.Empty, DataContentFile).ContinueWith(read => read.IsFaulted ? null : read.Result)) is DataContent assetDataContent)
            {
                LoadDataContent(assetDataContent);
            }
            else
            {
                // No content at all: its steps are kept, and the start is tried again when the user asks.
                pageBase.HideWaiting();
                lock (LoadingSteps)
                {
                    Settings.InitialPageLastLoadingError = string.Join("\n", LoadingSteps);
                }

                await DisplayAlert(GlobalResources.GeneralError, GlobalResources.NetworkError, GlobalResources.Retry);
                CheckDataContentVersion();
            }
        }

        private static DataContent Decode(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<DataContent>(json);
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// A write failure only costs the next start its saved copy; the content is used now.
        /// </summary>
        private async Task SaveAndLoadDataContent(DataContent dataContent)
        {
            try
            {
                await DependencyService.Get<IFileSystemHook>().WriteTextAsync(string.Empty, DataContentFile, JsonConvert.SerializeObject(dataContent));
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }

            pageBase.HideWaiting();
            LoadDataContent(dataContent);
        }

        private void LoadDataContent(DataContent dataContent)
        {
            LogicState.CurrentDataContent = dataContent;
            Settings.AlwaysOnlineForceDisabled = ObvaDexManager.IsTimeClockMode;
            UiHelper.DefineCurrentLanguage();
            // The same form as the check of CallResultOk, else every start would download the content.
            Settings.DataContentVersion = dataContent.Hash + UiHelper.LanguageForApiCall.ToString() + Settings.IsLoggedIn.ToString();

            if (LogicState.AlwaysOnline || Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                OpenMainPage();
                return;
            }

            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                pageBase.ProgressDialogShow(this, DesignStyle.Default.PageDefault, GlobalResources.DownloadInProgress, GlobalResources.Medias, false, true);
                if (await mediaDownloader.DownloadAllMedias())
                {
                    pageBase.ProgressDialogHide();
                    // Late results of the downloads do nothing more.
                    mediaDownloader.IsDownloadCancelled = true;
                    OpenMainPage();
                }
            });
        }

        private static void OpenMainPage()
        {
            LogicState.NextEvents = new Dictionary<string, DataContentPageElement>();
            UiHelper.BeginInvokeOnMainThreadSafe(() =>
            {
                var app = (App)Application.Current;
                // The element tagged "menu.startmenu" is shown first on the first opening.
                var start = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "menu.startmenu", false);
                app.MainStartDataContentPageElement = start?.Element;
                LoadingDebugLog("InitialPage.OpenMainPage");
                app.OpenMainPage(null, start?.Element != null && !app.AppAlreadyLaunched, false);
            });
        }
    }
}
