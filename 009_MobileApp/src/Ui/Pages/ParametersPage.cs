/*
 * Builds and runs a settings screen whose sections are added only when they apply: a notification
 * toggle with a category link, a language choice, the signed-in account with logout, media
 * download and clear buttons, and pending-call upload. A version label is always added. The
 * constructor builds the layout, which stores the switch, radio group and buttons in fields, and
 * then ReloadData copies stored settings into those controls; OnAppearing repeats this each time
 * the page shows. Media downloads and pending-call uploads go through the PageBase queue, and
 * their outcomes come back through the IApiCallerDone methods, which hide progress, show alerts
 * and send the next pending call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Helper;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Common;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Implements IApiCallerDone so that calls queued through pageBase report their success,
    /// invalid result or errors back to this page.
    /// </summary>
    public class ParametersPage : ContentPageExtended, IApiCallerDone
    {
		#region Variables

        private const int ContentPadding = 10;
        private const int ContentSpacing = 20;

        /// <summary>
        /// Owns the panel wrapper, waiting indicator, progress dialog and call queue;
        /// mediaDownloader is built on it, so it must exist first.
        /// </summary>
        private PageBase pageBase;
        private MediaDownloader mediaDownloader;
        private Languages allLanguages = new Languages();
		/// <summary>
		/// True from construction until the first ReloadData finishes, so radio selection changes
		/// raised while the page is still being set up are ignored by Languages_CheckedChanged.
		/// </summary>
		private bool isFirstLoad;
        /// <summary>
        /// These controls are null when their section was not built, so every later use checks for
        /// null first.
        /// </summary>
        private Switch switchNotification;
        private ButtonViewDefault notificationCategories;
        private BindableRadioGroup languages;
        /// <summary>
        /// Created only when a pending call existed at build time; CallResultOk hides it once the
        /// queue of pending calls is empty.
        /// </summary>
        private ButtonViewDefault uploadPendingCalls;
        #endregion

		#region Constructor

        public ParametersPage(PageAnimationType pageAnimation)
            : base(pageAnimation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            Title = UiHelper.FormatBarTitle(GlobalResources.Parameters);

            pageBase = new PageBase(this, true, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault);
            mediaDownloader = new MediaDownloader(pageBase);
            // Removing before adding keeps the handler attached exactly once, so one cancel press
            // raises only one confirmation dialog.
            pageBase.ProgressDialogHook.Cancelled -= ProgressDialogHook_Cancelled;
            pageBase.ProgressDialogHook.Cancelled += ProgressDialogHook_Cancelled;

			isFirstLoad = true;
            // The layout must be built before ReloadData, because ReloadData writes the settings
            // into the controls that BuildLayout stores in fields.
            Content = pageBase.PreparePanel(BuildLayout(), false);

            // isFirstLoad is still true here, so setting the radio selection inside ReloadData
            // cannot trigger a language change or network call.
            ReloadData();

            pageBase.OnAppearing();
        }
        #endregion

		#region Build content

        /// <summary>
        /// Stacks the optional sections in a fixed order inside a scroll view. Each section is
        /// added only when its condition holds when the page is constructed, so a setting that
        /// changes later does not add or remove sections until the page is built again.
        /// </summary>
        private View BuildLayout()
        {
            var designStyle = LogicState.CurrentDataContent.DesignStyleSafe();
            var panel = new StackLayoutDefault
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = designStyle.PageDefault.PaddingPlatform,
                Spacing = ContentSpacing
            };

            if (LogicState.CurrentDataContent.PushNotificationsActivated)
            {
                // On platforms other than iOS the section is shown whenever push is enabled. On
                // iOS it needs at least one notification category, because the iOS section hides
                // its title and switch and only the categories button would remain.
                if (Device.RuntimePlatform != Device.iOS || (LogicState.CurrentDataContent.NotificationCategories != null && LogicState.CurrentDataContent.NotificationCategories.Length > 0))
                {
                    panel.Children.Add(BuildNotificationSection(designStyle));
                }
            }

            // A language picker is only useful with a choice to make, so a single language skips
            // the section.
            if (allLanguages.AllLanguages.Count > 1)
            {
                panel.Children.Add(BuildLanguagesSection(designStyle));
            }

            if (Settings.IsLoggedIn)
            {
                panel.Children.Add(BuildAccountSection(designStyle));
            }

            // The media buttons appear only when content can be stored on the device, that is when
            // the app is not always online or runs in offline mix mode.
            if (LogicState.CurrentDataContent != null && (!LogicState.AlwaysOnline || LogicState.OfflineMixMode))
            {
                var downloadAllMediasButton = new ButtonViewDefault(designStyle.PageDefault)
                {
                    Button = { Text = GlobalResources.DownloadAllMedias }
                };
                downloadAllMediasButton.Button.Clicked += DownloadAllMediasClicked;
                var clearAllMediasButton = new ButtonViewDefault(designStyle.PageDefault)
                {
                    Button = { Text = GlobalResources.ClearAllMedias }
                };
                clearAllMediasButton.Button.Clicked += ClearAllMediasClicked;
                panel.Children.Add(downloadAllMediasButton);
                panel.Children.Add(clearAllMediasButton);
            }

            // The upload button is offered only when a pending call is waiting; a call stored
            // later will not add it until the page is rebuilt.
            if (Settings.PendingCallToProcess != null)
            {
                uploadPendingCalls = new ButtonViewDefault(designStyle.PageDefault)
                {
                    Button = { Text = GlobalResources.UploadPendingCalls }
                };
                uploadPendingCalls.Button.Clicked += UploadPendingCallsClicked;

                panel.Children.Add(uploadPendingCalls);
            }

            var deviceHook = DependencyService.Get<IDeviceHook>();
            var appVersion = new LabelViewDefault(designStyle.PageDefault)
            {
                Label =
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = designStyle.PageDefault.Text.TextColor.ConvertFromHex(),
                    FontSize = DesignStyleHelper.TextSizePlatform("Micro", typeof(Label)),
                    Text = "v" + deviceHook.InstalledApplicationVersion() + " - Build " + deviceHook.InstalledApplicationBuild()
                }
            };
            panel.Children.Add(appVersion);

            if (panel.Children.Count == 0)
            {
                panel.Children.Add(new LabelViewDefault(designStyle.PageDefault)
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Label =
                    {
                        FontSize = UiConstants.LargeTextSize,
                        Text = GlobalResources.NoParameter
                    }
                });
            }
            // The scroll view keeps every section reachable when their combined height exceeds the
            // screen.
            return new ScrollView
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = 0,
                Content = panel
            };
        }

        /// <summary>
        /// Asks for confirmation and, on Yes, shows the waiting indicator and hands logout to
        /// LogicHelper; nothing changes on No.
        /// </summary>
        async void LogoutButtonClicked(object sender, EventArgs e)
        {
            if (await NavigationState.NavigationPage.DisplayAlert(
                GlobalResources.GlobalConfirm, GlobalResources.LogoutConfirm,
                GlobalResources.Yes, GlobalResources.No))
            {
                pageBase.ShowWaiting();
                await LogicHelper.LogoutUser();
            }
        }

        async void ClearAllMediasClicked(object sender, EventArgs e)
        {
            // A click during a running download or clean is ignored, so two media operations never
            // overlap.
            if (mediaDownloader.IsBusy)
                return;

            if (await NavigationState.NavigationPage.DisplayAlert(
                GlobalResources.GlobalConfirm, GlobalResources.ClearAllMediasConfirmQuestion,
                GlobalResources.Yes, GlobalResources.No))
            {
                pageBase.ShowWaiting();
                // The progress dialog is shown with different flags than for downloading (true,
                // false here versus false, true there).
                pageBase.ProgressDialogHook.Show(GlobalResources.CleaningInProgress, GlobalResources.Medias, true, false);
                // The dialog and waiting indicator are hidden only after the clean has been
                // awaited, so the completion alert shows once the work is over.
                await mediaDownloader.ClearAllMedias();
                pageBase.ProgressDialogHook.Hide();
                pageBase.HideWaiting();
                await NavigationState.NavigationPage.DisplayAlert(
                    GlobalResources.GeneralInformation, GlobalResources.MediaCleaningDone,
                    GlobalResources.Ok);
            }
        }

        async void DownloadAllMediasClicked(object sender, EventArgs e)
        {
            // Downloading needs the network, so without a connection the user gets a network error
            // and nothing is queued.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await NavigationState.NavigationPage.DisplayAlert(
                    GlobalResources.GeneralInformation, GlobalResources.NetworkError,
                    GlobalResources.Ok);
                return;
            }

            if (mediaDownloader.IsBusy)
                return;

            pageBase.ShowWaiting();
            pageBase.ProgressDialogHook.Show(GlobalResources.DownloadInProgress, GlobalResources.Medias, false, true);
            // The waiting indicator and dialog are closed here only when DownloadAllMedias returns
            // true. Otherwise the downloads continue through the queue, and CallResultOk or
            // CallInvalidResult close them later.
            if (await mediaDownloader.DownloadAllMedias())
            {
                pageBase.ProgressDialogHook.Hide();
                pageBase.HideWaiting();

                // Setting the cancel flag after this completion keeps CallResultOk from showing a
                // second "download done" alert for the same run.
                mediaDownloader.IsDownloadCancelled = true;
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(
                        GlobalResources.GeneralInformation, GlobalResources.MediaDownloadingDone,
                        GlobalResources.Ok);
                });
            }
        }

        /// <summary>
        /// Sends the first stored pending call. CallResultOk then removes each finished call and
        /// queues the next, so all pending calls are sent one after another.
        /// </summary>
        async void UploadPendingCallsClicked(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await NavigationState.NavigationPage.DisplayAlert(
                    GlobalResources.GeneralInformation, GlobalResources.NetworkError,
                    GlobalResources.Ok);
                return;
            }

            var pendingCall = Settings.PendingCallToProcess;
            if (pendingCall != null)
            {
                pageBase.ShowWaiting();
                // Rebuilds a queued call from the stored pending call: its kind, language, content
                // and identifier, with the third argument set to false.
                var callerWaiting = new CallerWaiting(pendingCall.CallKind, pendingCall.Language, false, pendingCall.CallContent, pendingCall.Identifier);
                await pageBase.EnqueueCaller(callerWaiting);
            }
        }

        /// <summary>
        /// Raised when the user cancels the progress dialog, and also from BackButtonPressedHook.
        /// On Yes the downloader's cancel flag is set; on No the dialog is resumed so the download
        /// keeps reporting progress.
        /// </summary>
        void ProgressDialogHook_Cancelled(object sender, EventArgs e)
        {
            // The dialog is shown on the main thread because the cancel event may come from
            // outside the UI thread.
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                if (await NavigationState.NavigationPage.DisplayAlert(
                    GlobalResources.GlobalConfirm, GlobalResources.DownloadCancelConfirm,
                    GlobalResources.Yes, GlobalResources.No))
                {
                    mediaDownloader.IsDownloadCancelled = true;
                }
                else
                {
                    pageBase.ProgressDialogHook.Resume();
                }
            });
        }

        /// <summary>
        /// A double-tap on the notifications title shows the device's phone id. When the paid-app
        /// key is set, the licensing state and its info from the device hook are added in
        /// parentheses.
        /// </summary>
        TapGestureRecognizer DefaultTapGesture()
        {
            return new TapGestureRecognizer
            {
                NumberOfTapsRequired = 2,
                Command = new Command(async () =>
                {
                    var resultString = Settings.PhoneId;
                    if (!string.IsNullOrEmpty(SpecificCommonConstants.PaidAppApiKey))
                    {
                        resultString += " (" + DependencyService.Get<IDeviceHook>().AppLicensingState() + "," + DependencyService.Get<IDeviceHook>().AppLicensingStateInfo() + ")";
                    }
                    await NavigationState.NavigationPage.DisplayAlert(
                        GlobalResources.PhoneIdTitle,
                        resultString,
                        GlobalResources.Ok);
                })
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reapplies stored settings each time the page shows, so changes made on other pages,
            // such as on the notification categories page, appear here.
            ReloadData();
            // Null-conditional calls because OnAppearing can be raised while the base constructor
            // is still running, before these fields are assigned.
            pageBase?.OnAppearing();
            mediaDownloader?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            pageBase?.OnDisappearing();
            mediaDownloader?.OnDisappearing();
        }

        /// <summary>
        /// Copies stored settings into the controls that exist. When the stored language is not in
        /// the list (index below 0), the first entry is selected instead. Clearing isFirstLoad at
        /// the end lets later user selections through to Languages_CheckedChanged.
        /// </summary>
        void ReloadData()
        {
            if (languages != null)
            {
                var selectedIndex = this.allLanguages.IndexOfLanguage(Settings.CurrentLanguage);
                // After the first load, this assignment may raise CheckedChanged, but the handler
                // returns early because the selected language already equals the current one.
                languages.SelectedIndex = selectedIndex < 0 ? 0 : selectedIndex;
            }

            if (switchNotification != null)
                switchNotification.IsToggled = Settings.NotificationActive;
            if (notificationCategories != null)
                notificationCategories.IsVisible = Settings.NotificationActive;

            isFirstLoad = false;
        }

        /// <summary>
        /// Switches the app language when the user picks a different radio entry: checks
        /// connectivity, stores and applies the language, registers for push again, then reloads
        /// the main page.
        /// </summary>
        async void Languages_CheckedChanged(object sender, IntegerEventArgs e)
        {
			if (isFirstLoad)
				return;

            allLanguages.SelectedLanguage();

            // An index outside the list yields Language.None, which is treated like picking the
            // current language: nothing happens.
            var newLanguage = this.allLanguages.LanguageForIndex(e.Value);
            // Nothing changed
            if (newLanguage == Language.None || Settings.CurrentLanguage == newLanguage)
                return;

            if (!CrossConnectivity.Current.IsConnected)
            {
                await NavigationState.NavigationPage.DisplayAlert(
                    GlobalResources.GeneralInformation, GlobalResources.NetworkError,
                    GlobalResources.Ok);
                // Without a network the stored language stays, and the radio is moved back to it
                // so the screen matches the setting. The guard above stops this from starting a
                // second change.
                this.languages.ActivateRadio(this.allLanguages.IndexOfLanguage(Settings.CurrentLanguage));
                return;
            }

            // The new language is saved before it is applied, so DefineCurrentLanguage and the
            // push registration both use it.
            Settings.CurrentLanguage = newLanguage;
            UiHelper.DefineCurrentLanguage();

            Device.BeginInvokeOnMainThread(async () =>
            {
                // Demo sessions skip push registration, but the main page is still reloaded so the
                // new language takes effect.
                if (!Settings.IsDemo)
                {
                    using (var pushApiClient = new PushApiClient())
                    {
                        await pushApiClient.Initialize();
						await pushApiClient.Register();
                    }
                }

                ((App)Application.Current).ReloadMainPage();
            });
        }

        /// <summary>
        /// Saves the switch state first, then registers with the push service: with the stored
        /// categories when notifications are on (an empty string if none are stored), or with a
        /// fixed category string when they are off.
        /// </summary>
        async void NotificationToggled(object sender, ToggledEventArgs args)
        {
            Settings.NotificationActive = switchNotification.IsToggled;
            using (var pushApiClient = new PushApiClient())
            {
                await pushApiClient.Initialize();
                if (Settings.NotificationActive)
                {
                    await pushApiClient.Register(null, null, Settings.NotificationCategories ?? string.Empty);
                }
                else
                {
                    await pushApiClient.Register(null, null, ";;");
                }
            }

            // The categories button is only visible while notifications are on, matching what
            // ReloadData sets.
            if (notificationCategories != null)
                notificationCategories.IsVisible = switchNotification.IsToggled;
        }

        /// <summary>
        /// On UWP, pressing back during a busy download opens the cancel confirmation and returns
        /// true, so the page stays open. In every other case the default result is returned.
        /// </summary>
        protected override bool BackButtonPressedHook(bool defaultResult)
        {
            if (Device.RuntimePlatform == "UWP" && mediaDownloader.IsBusy)
            {
                ProgressDialogHook_Cancelled(null, null);
                return true;
            }
            return defaultResult;
        }
        #endregion

        #region Api call result

        /// <summary>
        /// Success and error reports are passed to pageBase, which then calls CallResultOk or
        /// CallInvalidResult on this page.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// On an invalid result the waiting indicator and progress dialog are closed, and the
        /// cancel flag is set so no later "download done" alert appears. The network error alert is
        /// shown only for picture, video and sound downloads.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                pageBase?.HideWaiting();
                pageBase?.ProgressDialogHook.Hide();
                mediaDownloader.IsDownloadCancelled = true;
                if ((callerWaiting.CallKind == CallKind.DownloadPicture || callerWaiting.CallKind == CallKind.DownloadVideo || callerWaiting.CallKind == CallKind.DownloadSound))
                {
                    await DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
                }
            });
        }

        /// <summary>
        /// Handles a successful call in one of two ways: a media download counts toward the batch,
        /// and any other kind is treated as an uploaded pending call.
        /// </summary>
        public async void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting.CallKind == CallKind.DownloadPicture || callerWaiting.CallKind == CallKind.DownloadVideo || callerWaiting.CallKind == CallKind.DownloadSound)
            {
                // FileDownloaded returns true once the downloader considers the batch finished;
                // only then are the indicator and dialog closed.
                if (await mediaDownloader.FileDownloaded(callerWaiting))
                {
                    pageBase?.HideWaiting();
                    UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                    {
                        pageBase.ProgressDialogHook.Hide();
                        // The completion alert is skipped when the run was cancelled or already
                        // announced, because each of those sets the cancel flag.
                        if (!mediaDownloader.IsDownloadCancelled)
                        {
                            await NavigationState.NavigationPage.DisplayAlert(
                                GlobalResources.GeneralInformation, GlobalResources.MediaDownloadingDone,
                                GlobalResources.Ok);
                        }
                    });
                }
            }
            else
            {
                // The finished call is removed from storage, using its second parameter as the
                // key, before the next one is read, so the same call is not sent twice.
                Settings.RemovePendingCall(callerWaiting.Parameters[1] as string);
                var pendingCall = Settings.PendingCallToProcess;
                if (pendingCall != null)
                {
                    var newCallerWaiting = new CallerWaiting(pendingCall.CallKind, pendingCall.Language, false, pendingCall.CallContent, pendingCall.Identifier);
                    await pageBase.EnqueueCaller(newCallerWaiting);
                }
                else
                {
                    // When no pending call remains the upload button is hidden on the main thread;
                    // the field is set because this branch follows a click on that button.
                    UiHelper.BeginInvokeOnMainThreadSafe(() =>
                    {
                        uploadPendingCalls.IsVisible = false;
                    });
                    pageBase?.HideWaiting();
                }
            }
        }

        /// <summary>
        /// Gives the queue a fallback page address for a call; callerWaiting is not read.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri(string.Format(CultureInfo.InvariantCulture, "http://www.vendor.example/", UiHelper.LanguageForApiCall));
        }
        #endregion

        #region Build Section

        /// <summary>
        /// Builds a titled radio list of the available languages, bound to allLanguages. The field
        /// languages is stored so ReloadData and the offline revert can change its selection.
        /// </summary>
        private View BuildLanguagesSection(DesignStyle designStyle)
        {
            var title = new LabelViewDefault(designStyle.PageDefault)
            {
                BackgroundColor = designStyle.PageDefault.List.ItemBackgroundColorReal.ConvertFromHex(),
                Label =
                {
                    TextColor = designStyle.PageDefault.List.ItemTitleTextColor.ConvertFromHex(),
                    Text = GlobalResources.ParametersSelectLanguage
                }
            };

            this.languages = new BindableRadioGroup
            {
                VerticalOptions = LayoutOptions.Start,
                TextColor = designStyle.PageDefault.List.ItemTitleTextColor.ConvertFromHex(),
                BindingContext = this.allLanguages
            };
            this.languages.CheckedChanged += Languages_CheckedChanged;
            // The items are bound to the values of the AllLanguages dictionary, and the selected
            // index to Languages.SelectedIndex, so the radio order matches IndexOfLanguage and
            // LanguageForIndex.
            this.languages.SetBinding(BindableRadioGroup.ItemsSourceProperty, nameof(this.allLanguages.AllLanguages) + ".Values");
            this.languages.SetBinding(BindableRadioGroup.SelectedIndexProperty, nameof(Languages.SelectedIndex));
            var languagesCheckContainer = new ContentView
            {
                Content = this.languages,
                Padding = designStyle.PageDefault.PaddingPlatform,
                BackgroundColor = Color.Transparent
            };

            var panel = new StackLayout
            {
                BackgroundColor = designStyle.PageDefault.List.ItemBackgroundColorReal.ConvertFromHex(),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = 10,
                Children = { title, languagesCheckContainer }
            };
            // With borders enabled the panel sits inside a grid with the border color and 2 units
            // of padding, which shows as a 2-unit frame around it.
            if (designStyle.PageDefault.List.ItemHasBorder)
            {
                var borderPanel = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = designStyle.PageDefault.List.ItemBorderColor.ConvertFromHex(),
                    Padding = 2
                };
                borderPanel.Children.Add(panel);
                return borderPanel;
            }
            else
            {
                return panel;
            }
        }

        /// <summary>
        /// Builds the notification switch row and, when categories exist, a button that opens
        /// NotificationParametersPage. The switch and button are stored in fields so ReloadData and
        /// NotificationToggled can update them.
        /// </summary>
        private View BuildNotificationSection(DesignStyle designStyle)
        {
            var title = new LabelViewDefault(designStyle.PageDefault)
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = designStyle.PageDefault.List.ItemBackgroundColorReal.ConvertFromHex(),
                Label =
                {
                    TextColor = designStyle.PageDefault.List.ItemTitleTextColor.ConvertFromHex(),
                    Text = GlobalResources.NotificationsActive
                }
            };
            // The double-tap showing the phone id is attached to the title; on iOS the title is
            // hidden, so it cannot be reached there.
            title.GestureRecognizers.Add(DefaultTapGesture());

            switchNotification = new Switch
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            switchNotification.Toggled += NotificationToggled;

            // No notification switch on iOS
            if (Device.RuntimePlatform == Device.iOS)
            {
                title.IsVisible = false;
                switchNotification.IsVisible = false;
            }

            var switchView = new StackLayoutDefault
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { title, switchNotification }
            };

            var panel = new StackLayoutDefault
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = designStyle.PageDefault.List.ItemBackgroundColorReal.ConvertFromHex(),
                Padding = ContentPadding,
                Spacing = ContentSpacing,
                Children = { switchView }
            };

            // The categories button exists only when the content defines at least one category;
            // otherwise notificationCategories stays null.
            if (LogicState.CurrentDataContent.NotificationCategories != null && LogicState.CurrentDataContent.NotificationCategories.Any())
            {
                notificationCategories = new ButtonViewDefault(designStyle.PageDefault){
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Button =
                    {
                        Text = GlobalResources.ConfigureNotifications
                    }
                };
                notificationCategories.Button.Command = new Command(() =>
                {
                    NavigationState.NavigationPage.PushAsync(new NotificationParametersPage(PageAnimationType.Default));
                });
                panel.Children.Add(notificationCategories);
            }

            if (designStyle.PageDefault.List.ItemHasBorder)
            {
                var borderPanel = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = designStyle.PageDefault.List.ItemBorderColor.ConvertFromHex(),
                    Padding = 2
                };
                borderPanel.Children.Add(panel);
                return borderPanel;
            }
            else
            {
                return panel;
            }
        }

        /// <summary>
        /// Shows the account heading, the signed-in message with email and login provider, and the
        /// logout button. When borders are enabled, only the message and button are framed; the
        /// heading stays outside.
        /// </summary>
        private View BuildAccountSection(DesignStyle designStyle)
        {
            var panel = new StackLayoutDefault
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            var titlePanel = new StackLayoutDefault
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = 10,
                BackgroundColor = designStyle.PageDefault.List.ItemBackgroundColorReal.ConvertFromHex(),
            };

            var titleView = new LabelViewDefault(designStyle.PageDefault)
            {
                HorizontalOptions = LayoutOptions.Start,
                Label =
                {
                    FontSize = DesignStyleHelper.TextSizePlatform("Default", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    Text = GlobalResources.Account ?? ""
                }
            };

            var valueView = new LabelViewDefault(designStyle.PageDefault)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = designStyle.PageDefault.List.ItemBackgroundColorReal.ConvertFromHex(),
                Label =
                {
                    TextColor = designStyle.PageDefault.List.ItemTitleTextColor.ConvertFromHex(),
                    Text = GlobalResources.Login_LoggedInMessage + " (" + Settings.Account?.Email + ") " + Settings.Account?.LoginProvider,
                }
            };

            var logoutButton = new ButtonViewDefault(designStyle.PageDefault)
            {
                HorizontalOptions = LayoutOptions.Fill,
                Button =
                {
                    Text = GlobalResources.Logout
                }
            };
            logoutButton.Button.Clicked += LogoutButtonClicked;
            titlePanel.Children.Add(valueView);
            titlePanel.Children.Add(logoutButton);

            panel.Children.Add(titleView);
            if (designStyle.PageDefault.List.ItemHasBorder)
            {
                var borderPanel = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = designStyle.PageDefault.List.ItemBorderColor.ConvertFromHex(),
                    Padding = 2
                };
                borderPanel.Children.Add(titlePanel);
                panel.Children.Add(borderPanel);
            }
            else
            {
                panel.Children.Add(titlePanel);
            }
            return panel;
        }
        #endregion
    }
}
