/*
 * Shows a locked time clock page with a clock corrected by a server time offset, a QR code redrawn
 * every minute, network and synchronization icons, the clock name and a logo. The constructor
 * builds only an opener button. The first OnAppearing either pushes a new copy of the page or
 * builds the full RelativeLayout, loads parameters from the API or from cached settings, and
 * starts a one-second timer that drives the display and calls SynchronizeTime when a period has
 * passed. API results come back through the IApiCallerDone callbacks, which store and cache the
 * parameters and download missing pictures one at a time. Portrait and landscape positions are
 * kept as template views and applied according to the stored rotation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;
using Plugin.Connectivity;
using QRCoder;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// Time clock page displaying the synchronized time and a QR code.
    /// </summary>
    public class TimeClockObvaDex : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Common part of a page.
        /// </summary>
        private PageBase pageBase;

        /// <summary>
        /// Page content.
        /// </summary>
        private readonly DataContentPageElement contentElement;

        /// <summary>
        /// Current design style for content session.
        /// </summary>
        private static DesignStylePage currentDesignStyleContainer;

        /// <summary>
        /// Current design style for app.
        /// </summary>
        private static DesignStylePage currentDesignStyleApp;

        /// <summary>
        /// Stores the parameters of the time clock.
        /// </summary>
        private TimeClockParametersResponse timeClockParametersResponse;

        /// <summary>
        /// Delta of time in milliseconds between the server and the mobile during the latest synchronization.
        /// </summary>
        public static double DeltaTimeInMilliseconds { get; set; } = 0;

        /// <summary>
        /// Last date displayed.
        /// </summary>
        private DateTime? lastDateDisplayed;


        /// <summary>
        /// Last time displayed.
        /// </summary>
        private DateTime? lastTimeDisplayed;

        /// <summary>
        /// Last synchronization.
        /// </summary>
        private DateTime? lastSynchronization;

        /// <summary>
        /// Last successful synchronization.
        /// </summary>
        private DateTime? lastSuccessfulSynchronization;

        /// <summary>
        /// Last local time.
        /// </summary>
        private DateTime? lastLocalTime;

        /// <summary>
        /// Last execution of refresh of display timer.
        /// </summary>
        private DateTime? refreshDisplayTimerLastExecution;

        /// <summary>
        /// Date label.
        /// </summary>
        private LabelViewDefault dateText;

        /// <summary>
        /// Time clock name label.
        /// </summary>
        private LabelViewDefault timeClockNameText;

        /// <summary>
        /// First time view.
        /// </summary>
        private LabelExtendedViewDefault timeText;

        /// <summary>
        /// Seconds view.
        /// </summary>
        private LabelExtendedViewDefault secondsText;

        /// <summary>
        /// True if a synchronization is running.
        /// </summary>
        private bool synchronizationRunning = false;

        /// <summary>
        /// Network state picture.
        /// </summary>
        private Image networkStateImage;

        /// <summary>
        /// Synchronization state picture.
        /// </summary>
        private Image synchronizationStateImage;

        /// <summary>
        /// Stack containing user actions.
        /// </summary>
        private StackLayoutDefault stackActions;

        /// <summary>
        /// Orientation button.
        /// </summary>
        private Image orientationButton;

        /// <summary>
        /// Lock button.
        /// </summary>
        private Image lockButton;

        /// <summary>
        /// Last stored network state.
        /// </summary>
        private bool isNetworkOn = false;

        /// <summary>
        /// Last stored synchronization state.
        /// </summary>
        private bool isSynchronized = false;

        /// <summary>
        /// QRCode picture.
        /// </summary>
        private CachedImage qrcodeImage;

        /// <summary>
        /// Date of last QRCode displayed.
        /// </summary>
        private DateTime? lastqrCodeDate;

        /// <summary>
        /// If page is opening.
        /// </summary>
        private bool firstAppearing = true;

        /// <summary>
        /// If page is not destroyed.
        /// </summary>
        private volatile bool viewInExecution = true;

        /// <summary>
        /// Offline missing downloaded pictures.
        /// </summary>
        private IList<ImageDownloadRequest> missingOfflinePicturesRequests;

        /// <summary>
        /// Logo image.
        /// </summary>
        private Image logoImage;

        /// <summary>
        /// Tells that page is locked.
        /// </summary>
        private bool isLocked = true;

        /// <summary>
        /// Last synchronization state.
        /// </summary>
        private bool lastSynchronizationState;

        /// <summary>
        /// For each View present in relative layout, his view in portrait mode.
        /// </summary>
        private Dictionary<View, View> viewsLayoutInPortrait = new Dictionary<View, View>();

        /// <summary>
        /// For each View present in relative layout, his view in landscape mode.
        /// </summary>
        private Dictionary<View, View> viewsLayoutInLandscape = new Dictionary<View, View>();

        /// <summary>
        /// Relative layout.
        /// </summary>
        private RelativeLayout fullContentView;

        /// <summary>
        /// Main constructor.
        /// </summary>
        /// <param name="contentElement">Page model.</param>
        /// <param name="isModal">Tells that page is modal.</param>
        /// <param name="pageAnimation">Page animation type.</param>
        public TimeClockObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) :
            base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }

            // Back navigation from the bar goes through PopAllowedHook, so it is refused while the
            // page is locked, just as the hardware back button is refused in OnBackButtonPressed.
            this.EnableBackButtonOverride = true;
            this.CustomBackButtonAction = this.PopAllowedHook;

            ((App)Application.Current).DiscardApplicationActivatedAgain = true;

            // The model is kept for the whole page life: child entries supply the button text, the
            // messages, the password prompts and, by index, every picture used on the page.
            this.contentElement = contentElement;
            this.IsModal = isModal;

            // Navigation and status bars are restyled from this model before any content exists,
            // so the opener screen already has the page style.
            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            // PageBase is shared by the panel preparation, the API call queue (EnqueueCaller), the
            // TaskDone forwarding and HideWaiting, so it must exist before OnAppearing or any
            // callback runs.
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            // Both design styles are static, so every new instance overwrites them for all
            // instances, including the copy pushed by OpenTimeClockModal; both copies use the same
            // model, so the values are the same.
            currentDesignStyleContainer = this.contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            // Background color is parsed from the hex string of the content style; the title is
            // formatted with the application style rather than the content style.
            this.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Background.BackgroundColor);
            this.Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyleApp);

            // At first only the opener button is shown; the real layout, its labels and images are
            // created in OnAppearing, so those fields stay null until then and every user of them
            // must check or wait.
            this.Content = this.BuildLayoutOpener();
        }

        /// <inheritdoc />
        protected override void OnAppearing()
        {
            // Base appearing logic runs on every appearance; everything below runs only once per
            // instance.
            base.OnAppearing();

            // While App.SpecialPageToFixBarIconsOnIos is set, the block is skipped and
            // firstAppearing stays true, so a later appearance can still build the page.
            if (this.firstAppearing && !App.SpecialPageToFixBarIconsOnIos)
            {
                // Display process is executed only once.
                this.firstAppearing = false;

                // Read once here; the condition below reads LogicState.CurrentDataContent again
                // for NavigationType after the null check on this local copy.
                var currentDataContent = LogicState.CurrentDataContent;

                // Becomes false only when this instance hands over to a new copy, in which case it
                // keeps its opener button and never starts the timer.
                bool continueDisplay = true;

                // Only content with NavigationType 0 may push a copy of itself; any other
                // navigation type builds the full layout directly in this instance.
                if (currentDataContent != null && LogicState.CurrentDataContent.NavigationType == 0)
                {
                    // Prevent to reopen this screen if in modal but not due to the modal opened below.
                    // This can occurs when timer of universal link expired or the notification was displayed while the time clock is already displayed in modal.
                    bool isUniqueModal = true;

                    // Test unique Modal.
                    var navigationPage = NavigationState.NavigationPage;
                    // When the navigation page or its Navigation is null, isUniqueModal keeps its
                    // initial true value and the copy is still opened.
                    if (navigationPage != null && navigationPage.Navigation != null)
                    {
                        // A stack holding exactly one page means this page is alone, so it opens
                        // the copy; with two or more pages, for example a copy already pushed
                        // above the opener, it builds its own layout instead.
                        if (navigationPage.Navigation.NavigationStack != null && navigationPage.Navigation.NavigationStack.Count == 1)
                        {
                            isUniqueModal = true;
                        }
                        else
                        {
                            // This branch is also what lets the pushed copy, which sits second on
                            // the stack, build the full clock rather than opening yet another
                            // copy.
                            isUniqueModal = false;
                        }
                    }

                    // If no other page is displayed in the same time due to the unique notification, display modal.
                    if (isUniqueModal)
                    {
                        // Pushes a new TimeClockObvaDex with isModal true; this instance then
                        // shows only its opener button, whose click can push a copy again later.
                        this.OpenTimeClockModal(null, null);
                        continueDisplay = false;
                    }
                }

                if (continueDisplay)
                {
                    // Navigation bar and back button are hidden before SetLockMode runs, which
                    // sets them again from the lock state.
                    NavigationPage.SetHasNavigationBar(this, false);
                    NavigationPage.SetHasBackButton(this, false);

                    // BuildLayout must run before SetLockMode because it creates orientationButton
                    // and lockButton, which SetLockMode changes.
                    this.Content = this.pageBase.PreparePanel(this.BuildLayout(), false);

                    // isLocked starts true, so the page always opens locked with the orientation
                    // button hidden and side menu gestures disabled.
                    this.SetLockMode(this.isLocked);

                    // Delay to let the screen be ready.
                    Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith((task) =>
                    {
                        // The continuation of Task.Delay runs on a worker thread, so the content
                        // request, the cached parameter load and the timer setup are moved back to
                        // the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Online, fresh parameters are requested; offline with a cached JSON
                            // copy, the copy is used at once; offline with no copy, the request is
                            // still sent and its failure ends in CallInvalidResult, which shows a
                            // network error.
                            if (CrossConnectivity.Current.IsConnected)
                            {
                                this.GetContent();
                            }
                            else if (!string.IsNullOrEmpty(Settings.TimeClockParams))
                            {
                                // The cache is the JSON written by CallResultOk after the last
                                // accepted parameter response.
                                this.timeClockParametersResponse = JsonConvert.DeserializeObject<TimeClockParametersResponse>(Settings.TimeClockParams);
                                this.DisplayContent();
                            }
                            else
                            {
                                this.GetContent();
                            }

                            // Ticks every second; the callback's return value decides whether the
                            // timer keeps running, and it becomes false only after CleanUp(true)
                            // clears viewInExecution.
                            Xamarin.Forms.Device.StartTimer(new TimeSpan(0, 0, 0, 1), () =>
                            {
                                // Each tick does nothing until parameters are known, either from
                                // the API callback or from the cached settings.
                                try
                                {
                                    if (this.timeClockParametersResponse != null)
                                    {
                                        // True when the timer has not yet finished a tick or the
                                        // last tick finished 5 s or more ago, for example after
                                        // the app was paused; in that case the clock jump test
                                        // below is skipped.
                                        bool isFirstDisplay = !this.refreshDisplayTimerLastExecution.HasValue || (DateTime.Now - this.refreshDisplayTimerLastExecution.Value).TotalSeconds >= 5;

                                        // nowDate stays on the device clock and is used for all
                                        // synchronization timing; nowDateReal is the displayed
                                        // server-corrected time.
                                        var nowDate = DateTime.Now;
                                        // Example: device time 10:15:42.300 with
                                        // DeltaTimeInMilliseconds 1500 gives 10:15:43.800 on
                                        // screen.
                                        var nowDateReal = nowDate.AddMilliseconds(DeltaTimeInMilliseconds);
                                        // Drops seconds and milliseconds: 10:15:43.800 becomes
                                        // 10:15:00.000, the minute value encoded in the QR code
                                        // and compared for redraws.
                                        var nowDateRealNoSeconds = nowDateReal.AddSeconds(-1 * nowDateReal.Second).AddMilliseconds(-1 * nowDateReal.Millisecond);

                                        // Today date.
                                        if (!this.lastDateDisplayed.HasValue || this.lastDateDisplayed.Value.Date != nowDateReal.Date)
                                        {
                                            // Label changes must run on the main thread; the date
                                            // is rewritten only when the corrected day changes or
                                            // nothing was shown yet.
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                if (this.dateText != null)
                                                {
                                                    // Day and month names come from the culture of the
                                                    // current app language; the result is day name, day
                                                    // number, month name and year joined by spaces.
                                                    var culture = Languages.CultureForLanguage(Settings.CurrentLanguage);
                                                    this.dateText.Label.Text = culture.DateTimeFormat.GetDayName(nowDateReal.Date.DayOfWeek) + " " +
                                                                                nowDateReal.Date.Day + " " +
                                                                                culture.DateTimeFormat.GetMonthName(nowDateReal.Date.Month) + " " +
                                                                                nowDateReal.Date.Year;

                                                    // lastDateDisplayed is set only after the label
                                                    // exists and was written, so ticks before the layout
                                                    // exists keep retrying.
                                                    this.lastDateDisplayed = nowDateReal.Date;
                                                }
                                            });
                                        }

                                        // Time.
                                        if (!this.lastTimeDisplayed.HasValue || this.lastTimeDisplayed.Value.ToString("yyyyMMddHHmmss") != nowDateReal.ToString("yyyyMMddHHmmss"))
                                        {
                                            // Comparing the corrected time to the second means the
                                            // labels change at most once per corrected second.
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                if (this.timeText != null)
                                                {
                                                    // Hours and minutes go to the large label and
                                                    // seconds to the smaller one beside it, both from
                                                    // the same corrected time.
                                                    this.timeText.Label.Text = nowDateReal.ToString("HH:mm");
                                                    this.secondsText.Label.Text = nowDateReal.ToString("ss");

                                                    // Stored inside the main thread callback, so the
                                                    // next tick may queue another update if this one has
                                                    // not run yet.
                                                    this.lastTimeDisplayed = nowDateReal;
                                                }
                                            });
                                        }

                                        // Synchronization.
                                        if (!isFirstDisplay && this.lastLocalTime.HasValue && Math.Abs((this.lastLocalTime.Value - nowDate).TotalSeconds) > 10)
                                        {
                                            // If change to network time detected, force first synchronization.
                                            this.lastSynchronization = null;
                                            // Clearing the success time as well marks the clock
                                            // not synchronized at once, because the stored delta
                                            // was measured against the device clock before the
                                            // jump; clearing lastSynchronization forces a new call
                                            // on this tick when online.
                                            this.lastSuccessfulSynchronization = null;
                                        }

                                        // Connectivity is read once per tick so the QR state, the
                                        // sync decision and both icons use the same value.
                                        bool isConnected = CrossConnectivity.Current.IsConnected;
                                        // With SynchronizationInSeconds 60, a last success 100 s
                                        // ago still counts as synchronized, while 130 s ago is
                                        // over the 120 s limit; being offline or never having
                                        // succeeded also counts as not synchronized.
                                        bool isNotSynchronized = !isConnected || (!this.lastSuccessfulSynchronization.HasValue || (nowDate - this.lastSuccessfulSynchronization.Value).TotalSeconds > (2 * this.timeClockParametersResponse.SynchronizationInSeconds));

                                        // The QR code is redrawn when none was drawn yet, when the
                                        // corrected minute changes, or when the synchronized state
                                        // flips, so a lost synchronization shows within one tick.
                                        if (!this.lastqrCodeDate.HasValue ||
                                            this.lastqrCodeDate.Value.ToString("yyyyMMddHHmm") != nowDateRealNoSeconds.ToString("yyyyMMddHHmm") ||
                                            this.lastSynchronizationState != isNotSynchronized)
                                        {
                                            // QRCode updated every minute.
                                            this.lastqrCodeDate = nowDateRealNoSeconds;

                                            // The stream factory captures this tick's rounded
                                            // minute and synchronized flag and returns a new
                                            // MemoryStream over the generated image bytes each
                                            // time it is called.
                                            var imageSource = ImageSource.FromStream(() =>
                                            {
                                                // The third argument passes true only when the clock
                                                // counts as synchronized, so the encoded data
                                                // reflects the synchronization state.
                                                return new MemoryStream(ObvaDexManager.TimeClockQRCodeImage(this.timeClockParametersResponse, nowDateRealNoSeconds, !isNotSynchronized, false));
                                            });

                                            // The Source is set on the main thread; the image and
                                            // its stream factory are created on the timer thread
                                            // beforehand.
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                this.qrcodeImage.Source = imageSource;
                                            });

                                            // Remembered so the next tick can detect a flip of
                                            // synchronized state and redraw without waiting for
                                            // the next minute.
                                            this.lastSynchronizationState = isNotSynchronized;
                                        }

                                        // No call is attempted offline; the not-synchronized state
                                        // then comes from isConnected being false.
                                        if (isConnected)
                                        {
                                            // Synchronization every defined seconds or as long as not synchronized.
                                            if (!this.lastSynchronization.HasValue || (nowDate - this.lastSynchronization.Value).TotalSeconds > this.timeClockParametersResponse.SynchronizationInSeconds)
                                            {
                                                // Runs on a worker thread so the HTTP call never
                                                // blocks a tick; lastSynchronization changes only
                                                // when the call ends, so later ticks start more
                                                // tasks that return at once on the
                                                // synchronizationRunning guard.
                                                Task.Run(() =>
                                                {
                                                    this.SynchronizeTime();
                                                });
                                            }
                                        }

                                        // Both state icons start hidden in BuildLayout and become
                                        // visible on the first tick that has parameters.
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            this.networkStateImage.IsVisible = true;
                                            this.synchronizationStateImage.IsVisible = true;
                                        });

                                        // isNetworkOn starts false, matching the disconnected
                                        // picture set in BuildLayout, so the first connected tick
                                        // switches to the connected picture.
                                        if (this.isNetworkOn != isConnected)
                                        {
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                if (isConnected)
                                                {
                                                    // Picture index 0 of the model is shown when
                                                    // connected, index 1 when disconnected.
                                                    this.networkStateImage.Source = this.GetImageSourceFromPicturePageIndex(0);
                                                }
                                                else
                                                {
                                                    this.networkStateImage.Source = this.GetImageSourceFromPicturePageIndex(1);
                                                }

                                                // The state is stored only when a picture was found;
                                                // with a null source the comparison above still
                                                // differs and the switch is retried on later ticks.
                                                if (this.networkStateImage.Source != null)
                                                {
                                                    this.isNetworkOn = isConnected;
                                                }
                                            });
                                        }

                                        // isSynchronized starts false, matching picture index 3
                                        // set at build time, so the first synchronized tick
                                        // switches to picture index 2.
                                        if (this.isSynchronized != !isNotSynchronized)
                                        {
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                if (!isNotSynchronized)
                                                {
                                                    this.synchronizationStateImage.Source = this.GetImageSourceFromPicturePageIndex(2);
                                                }
                                                else
                                                {
                                                    this.synchronizationStateImage.Source = this.GetImageSourceFromPicturePageIndex(3);
                                                }

                                                // As for the network icon, the state is kept only
                                                // when a source exists, so a missing picture entry
                                                // makes the update retry every tick.
                                                if (this.synchronizationStateImage.Source != null)
                                                {
                                                    this.isSynchronized = !isNotSynchronized;
                                                }
                                            });
                                        }

                                        // Recorded after the tick's work; the next tick uses it
                                        // for the 5 s first-display test.
                                        this.refreshDisplayTimerLastExecution = DateTime.Now;
                                        // The device time of this tick becomes the reference for
                                        // next tick's 10 s clock jump test.
                                        this.lastLocalTime = nowDate;
                                    }
                                }
                                catch (InvalidOperationException)
                                {
                                }
                                // Returning false stops Device.StartTimer; it is also returned on
                                // ticks that threw an InvalidOperationException, which are
                                // otherwise ignored.
                                return this.viewInExecution;
                            });
                        });
                    });

                    // Called only on the path that built the full page; the opener instance that
                    // pushed a copy skips it.
                    this.pageBase.OnAppearing();
                }
            }
        }

        /// <inheritdoc />
        protected override void OnDisappearing()
        {
            // While locked, neither CleanUp nor the base disappearing logic runs; unlocked,
            // CleanUp(false) runs first.
            if (!this.isLocked)
            {
                this.CleanUp(false);
                base.OnDisappearing();
            }
        }

        /// <inheritdoc />
        protected override void DisappearedHook()
        {
            // Like PageHiddenHook, passes false, which leaves the timer and the application flag
            // untouched.
            this.CleanUp(false);
            base.DisappearedHook();
        }

        /// <inheritdoc />
        protected override void PageHiddenHook()
        {
            this.CleanUp(false);
        }

        /// <inheritdoc />
        protected override void PageDestroyedHook()
        {
            // The only path passing true, so only page destruction stops the timer and resets
            // DiscardApplicationActivatedAgain.
            this.CleanUp(true);
        }

        /// <inheritdoc />
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so nothing leaves the page
            // while it is locked.
            if (this.isLocked)
            {
                // Hardware back button disabled.
                return true;
            }

            return base.OnBackButtonPressed();
        }

        /// <inheritdoc />
        protected override bool PopAllowedHook()
        {
            // Used both as the custom back action set in the constructor and as the pop guard; an
            // unlocked page may be left.
            return !this.isLocked;
        }

        /// <inheritdoc />
        protected override bool CancellableBackHook()
        {
            return true;
        }

        #region Internal methods

        /// <summary>
        /// Clean up resources.
        /// </summary>
        /// <param name="destroyed">Page is destroyed.</param>
        private void CleanUp(bool destroyed)
        {
            // With false nothing changes; the page keeps its timer and settings when only hidden
            // or disappeared.
            if (destroyed)
            {
                // Discard on appearing part.
                ((App)Application.Current).DiscardApplicationActivatedAgain = false;
                // The timer callback returns this value, so it stops on its next tick instead of
                // running for a destroyed page.
                this.viewInExecution = false;
            }
        }

        /// <summary>
        /// Build layout when opener modal.
        /// </summary>
        private View BuildLayoutOpener()
        {
            // Sizes scale against a 375 unit wide screen: on a 414 unit screen the scale is 1.104,
            // so the 20 unit button font becomes about 22.1.
            double deviceScale = UiHelper.DeviceWidth / 375f;
            var pagePadding = currentDesignStyleContainer.PaddingPlatform;

            // One star row and one star column fill the page, so the single button sits centered
            // in the padded area.
            var layout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = pagePadding,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1.0, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength (1.0, GridUnitType.Star) }
                }
            };

            // The button text comes from child entry 9 of the model, and its colors come from the
            // application button style.
            var buttonView = new ButtonViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 0),
                Button =
                {
                    Text = this.contentElement.Childs[9].Content,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor),
                    FontSize = 20 * deviceScale,
                    HeightRequest = -1,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                    Padding = new Thickness(15, 5)
                }
            };

            var copyButton = buttonView;
            // Clicking pushes a new copy of the page in the same way as the automatic path in
            // OnAppearing.
            copyButton.Button.Clicked += this.OpenTimeClockModal;
            layout.Children.Add(copyButton);

            return layout;
        }

        /// <summary>
        /// Open time clock.
        /// </summary>
        /// <param name="sender">Source of event.</param>
        /// <param name="e">Event information.</param>
        private void OpenTimeClockModal(object sender, EventArgs e)
        {
            // The push runs on the main thread because the handler is also called from OnAppearing
            // and the navigation must happen there.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Open time clock in modal with default animation.
                var page = new TimeClockObvaDex(this.contentElement, true, PageAnimationType.Default);
                page.Title = UiHelper.FormatBarTitle(this.Title, currentDesignStyleApp);
                // Pushed on the shared navigation page without animation; the opener stays below
                // it in the stack.
                await NavigationState.NavigationPage.Navigation.PushAsync(page, false);
            });
        }

        /// <summary>
        /// Build layout.
        /// </summary>
        private View BuildLayout()
        {
            // Screen sizes are read once; all portrait and landscape positions below are fixed
            // numbers computed from them and not updated on resize.
            float phoneWidth = UiHelper.DeviceWidth;
            float phoneHeight = UiHelper.DeviceHeight;

            // Remove safe spaces.
            phoneHeight -= UiHelper.PlatformDeviceHeightDeduce;

            // Same 375 unit scale as the opener; widths, fonts and most spacing below are
            // multiplied by it.
            double deviceScale = phoneWidth / 375f;
            var pagePadding = currentDesignStyleContainer.PaddingPlatform;
            // Adds 20 scaled units on each side to the style padding; only its right and bottom
            // values are used to place elements.
            var padding = new Thickness(pagePadding.Left + 20 * deviceScale, pagePadding.Top + 20 * deviceScale, pagePadding.Right + 20 * deviceScale, pagePadding.Bottom + 20 * deviceScale);

            // Every child is added at 0,0; the real position, size and rotation are set afterwards
            // by DisplayLayoutElement from the template dictionaries.
            this.fullContentView = new RelativeLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

            // Common part.
            double dimensionForIcon = 80 * deviceScale;
            // On iOS the top elements are pushed down by 30 units; other platforms use no offset.
            double offsetForiOs = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? 30 : 0;

            // Clock icon.
            double dimensionForClockIcon = 80 * deviceScale;
            // Date.
            double heightForDate = 70 * deviceScale;
            double widthForDate = 30 * deviceScale;

            // QRCode.
            double dimensionForQRCodeClock = 40;
            // State icons are 20 scaled units; their column adds 5 units, giving the width of the
            // action line beside the clock row.
            double dimensionForiOsAction = 20 * deviceScale;
            double dimensionForActionLine = dimensionForiOsAction + 5;
            double dimensionForiOsMessage = 50 * deviceScale;
            // With width 375 and scale 1: 375 − 80 − 80 − 50 = 165, capped at 120, then scaled to
            // 120; the result is the height of the clock row.
            double dimensionForQRCode = Math.Min(phoneWidth - dimensionForIcon - dimensionForClockIcon - dimensionForiOsMessage, 120) * deviceScale;
            // With height 667 and scale 1: 667 − 80 − 120 − 70 − 30 − 50 − 20 = 297, versus (667 −
            // 40) / 2 − 50 = 263.5, so the QR code is 263.5 units square.
            double heightForQRCode = Math.Min(phoneHeight - dimensionForIcon - dimensionForQRCode - heightForDate - widthForDate - dimensionForiOsMessage - 20, ((phoneHeight - dimensionForQRCodeClock) / 2) - 50);

            // Date line.
            this.dateText = new LabelViewDefault(currentDesignStyleContainer)
            {
                IsClippedToBounds = true,
                Padding = 0,
                Label = 
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Text.TextColor),
                    FontSize = 20 * deviceScale,
                    FontAttributes = FontAttributes.None
                }
            };

            // Portrait template: the date spans the full width at the top, below the iOS offset,
            // with the label centered both ways.
            this.viewsLayoutInPortrait.Add(this.dateText, new LabelViewDefault(currentDesignStyleContainer)
            {
                Margin = new Thickness(0, offsetForiOs, 0, 0),
                WidthRequest = phoneWidth,
                HeightRequest = dimensionForIcon,
                Rotation = 0,
                Label =
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                }
            });
            // Landscape template: the date is turned 90 degrees and placed along the right edge;
            // its length is half the usable height.
            this.viewsLayoutInLandscape.Add(this.dateText, new LabelViewDefault(currentDesignStyleContainer)
            {
                Margin = new Thickness(phoneWidth - dimensionForIcon, offsetForiOs, 0, 0),
                WidthRequest = (phoneHeight - dimensionForQRCodeClock) / 2,
                HeightRequest = dimensionForIcon,
                Rotation = 90,
                Label =
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                }
            });

            // The same view instance is both added here and used as the dictionary key, so the
            // templates can be applied later by reference.
            this.fullContentView.Children.Add(this.dateText, Constraint.Constant(0), Constraint.Constant(0));

            // Clock info line.
            StackLayoutDefault stackForClock = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = dimensionForQRCode
            };
            // Portrait clock row sits under the date band and leaves room on the right for the
            // action line of state icons.
            this.viewsLayoutInPortrait.Add(stackForClock, new StackLayoutDefault()
            {
                Margin = new Thickness(0, dimensionForIcon, 0, 0),
                WidthRequest = phoneWidth - dimensionForActionLine,
                HeightRequest = dimensionForQRCode,
                Rotation = 0,
                Orientation = StackOrientation.Horizontal,
            });
            // Landscape clock row starts after the message and logo bands and spans half the
            // height minus the action line.
            this.viewsLayoutInLandscape.Add(stackForClock, new StackLayoutDefault()
            {
                Margin = new Thickness(widthForDate + heightForDate, Math.Max(0, offsetForiOs - 10), 0, 0),
                WidthRequest = (phoneHeight - dimensionForQRCodeClock) / 2 - dimensionForActionLine,
                HeightRequest = phoneWidth - widthForDate - heightForDate - dimensionForIcon,
                Rotation = 90,
                Orientation = StackOrientation.Horizontal
            });
            
            // Time view.
            StackLayoutDefault stackForClockTime = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            // Expanding spacers on both sides keep the hours and seconds labels centered together
            // in the row.
            stackForClockTime.Children.Add(new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand });

            this.timeText = new LabelExtendedViewDefault(1, currentDesignStyleContainer)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Padding = 0,
                Margin = 0,
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Text.TextColor),
                    FontSize = 60 * deviceScale,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.End
                }
            };
            stackForClockTime.Children.Add(this.timeText);

            // The seconds label sits 10 units right of the time, and its text is raised 9 scaled
            // units from the bottom.
            this.secondsText = new LabelExtendedViewDefault(1, currentDesignStyleContainer)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Padding = 0,
                Margin = new Thickness(10, 0, 0, 0),
                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Text.TextColor),
                    FontSize = 30 * deviceScale,
                    Margin = new Thickness(0, 0, 0, 9 * deviceScale),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.End
                }
            };
            stackForClockTime.Children.Add(this.secondsText);
            
            stackForClockTime.Children.Add(new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand });
            stackForClock.Children.Add(stackForClockTime);

            // Like every child, added at 0,0 until DisplayOrientation applies the current
            // template.
            this.fullContentView.Children.Add(stackForClock, Constraint.Constant(0), Constraint.Constant(0));

            // Action line.
            StackLayoutDefault stackForActionIcons = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
            };

            StackLayoutDefault stackForActionIconsLine = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            stackForActionIconsLine.Children.Add(stackForActionIcons);

            // Portrait action line sits at the right edge, level with the clock row and as tall as
            // it.
            this.viewsLayoutInPortrait.Add(stackForActionIconsLine, new StackLayoutDefault()
            {
                Margin = new Thickness(phoneWidth - dimensionForActionLine - padding.Right, dimensionForIcon, 0, 0),
                WidthRequest = dimensionForActionLine,
                HeightRequest = dimensionForQRCode,
                Rotation = 0,
                Orientation = StackOrientation.Vertical,
            });
            // Landscape action line starts just before the middle of the height, after the clock
            // row, turned like the other elements.
            this.viewsLayoutInLandscape.Add(stackForActionIconsLine, new StackLayoutDefault()
            {
                Margin = new Thickness(widthForDate + heightForDate, ((phoneHeight - dimensionForQRCodeClock) / 2) - dimensionForActionLine, 0, 0),
                WidthRequest = dimensionForActionLine,
                HeightRequest = phoneWidth - widthForDate - heightForDate - dimensionForIcon,
                Rotation = 90,
                Orientation = StackOrientation.Vertical
            });

            this.fullContentView.Children.Add(stackForActionIconsLine, Constraint.Constant(0), Constraint.Constant(0));
            
            // Expanding spacers above and below the icons center them vertically within the action
            // line.
            stackForActionIcons.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });

            // Starts hidden with the disconnected picture, matching isNetworkOn false; the timer
            // shows it and swaps the picture.
            this.networkStateImage = new Image
            {
                WidthRequest = dimensionForiOsAction,
                HeightRequest = dimensionForiOsAction,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start, 
                Source = this.GetImageSourceFromPicturePageIndex(1),
                IsVisible = false,
                Margin = 5
            };
            stackForActionIcons.Children.Add(this.networkStateImage);

            // Starts hidden with picture index 3, which the timer shows when not synchronized,
            // matching isSynchronized false.
            this.synchronizationStateImage = new Image
            {
                WidthRequest = dimensionForiOsAction,
                HeightRequest = dimensionForiOsAction,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Source = this.GetImageSourceFromPicturePageIndex(3),
                IsVisible = false,
                Margin = 5
            };
            stackForActionIcons.Children.Add(this.synchronizationStateImage);
            stackForActionIcons.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });

            // QRCode and time clock name line.
            this.qrcodeImage = new CachedImage
            {
                WidthRequest = heightForQRCode,
                HeightRequest = heightForQRCode
            };

            // Holds the QR code and the clock name between two expanding spacers, so both stay
            // centered in their area.
            StackLayoutDefault stackForQRCode = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Portrait position is below the date band and the clock row with 20 units of spacing;
            // the height equals the QR image height.
            this.viewsLayoutInPortrait.Add(stackForQRCode, new StackLayoutDefault()
            {
                Margin = new Thickness(0, dimensionForIcon + dimensionForQRCode + 20, 0, 0),
                WidthRequest = phoneWidth,
                HeightRequest = this.qrcodeImage.HeightRequest,
                Rotation = 0,
                Orientation = StackOrientation.Vertical
            });
            // Landscape position puts the QR block in the lower half, turned 90 degrees, and as
            // tall as half the usable height.
            this.viewsLayoutInLandscape.Add(stackForQRCode, new StackLayoutDefault()
            {
                Margin = new Thickness(20, phoneHeight / 2 - padding.Bottom, 0, 0),
                WidthRequest = (phoneWidth - heightForDate),
                HeightRequest = (phoneHeight - dimensionForQRCodeClock) / 2,
                Rotation = 90,
                Orientation = StackOrientation.Vertical
            });

            stackForQRCode.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand });
            
            // QRCode.
            stackForQRCode.Children.Add(this.qrcodeImage);
            
            // Display Time clock name.
            this.timeClockNameText = new LabelViewDefault(currentDesignStyleContainer)
            {
                IsClippedToBounds = true,
                Padding = 0,
                HeightRequest = dimensionForiOsMessage,
                HorizontalOptions = LayoutOptions.Center,
                Label =
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Text.TextColor),
                    FontSize = 14 * deviceScale,
                    FontAttributes = FontAttributes.None,
                    HorizontalTextAlignment = TextAlignment.Center
                }
            };
            // The name text stays empty until DisplayContent writes ClockName from the parameters.
            stackForQRCode.Children.Add(this.timeClockNameText);

            stackForQRCode.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand });

            this.fullContentView.Children.Add(stackForQRCode, Constraint.Constant(0), Constraint.Constant(0));

            // Message line.
            var layoutMessage = new LabelViewDefault(currentDesignStyleContainer)
            {
                IsClippedToBounds = true,
                Padding = 0,
                Label = { Text = this.contentElement.Childs[4].Content, TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Text.TextColor), FontSize = 20 * deviceScale, FontAttributes = FontAttributes.None }
            };

            // Portrait message sits above the bottom logo band; its text comes from child entry 4
            // of the model.
            this.viewsLayoutInPortrait.Add(layoutMessage, new LabelViewDefault(currentDesignStyleContainer)
            {
                Margin = new Thickness(0, phoneHeight - heightForDate - widthForDate - padding.Bottom, 0, 0),
                WidthRequest = phoneWidth - dimensionForQRCodeClock - 20, // Display message to middle of screen.
                HeightRequest = heightForDate,
                Rotation = 0,
                Label =
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                }
            });
            // Landscape message sits at the left edge beside the logo band, turned like the other
            // elements.
            this.viewsLayoutInLandscape.Add(layoutMessage, new LabelViewDefault(currentDesignStyleContainer)
            {
                Margin = new Thickness(padding.Left + widthForDate, offsetForiOs, 0, 0),
                WidthRequest = (phoneHeight - dimensionForQRCodeClock) / 2,
                HeightRequest = heightForDate,
                Rotation = 90,
                Label =
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                }
            });

            // Added after the QR block, so it is drawn above it where they overlap.
            this.fullContentView.Children.Add(layoutMessage, Constraint.Constant(0), Constraint.Constant(0));

            // Logo line.
            this.logoImage = new Image 
            {
                HeightRequest = widthForDate,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit,
                Source = this.GetImageSourceFromPicturePageIndex(5),
                Margin = new Thickness(5, 5, 5, 30)
            };

            // Logo picture index 5 sits at the very bottom in portrait; it is reloaded in
            // CallResultOk once all missing pictures are downloaded.
            this.viewsLayoutInPortrait.Add(this.logoImage, new Image
            {
                Margin = new Thickness(0, phoneHeight - widthForDate - padding.Bottom, 0, 0),
                WidthRequest = phoneWidth - dimensionForQRCodeClock - 20, // Display image to middle of screen.
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = widthForDate,
                Rotation = 0
            });
            this.viewsLayoutInLandscape.Add(this.logoImage, new Image
            {
                Margin = new Thickness(padding.Left, offsetForiOs, 0, 0),
                WidthRequest = (phoneHeight - dimensionForQRCodeClock) / 2,
                HeightRequest = widthForDate,
                Rotation = 90
            });

            // The logo is added after the message, so it is drawn above it where they overlap.
            this.fullContentView.Children.Add(this.logoImage, Constraint.Constant(0), Constraint.Constant(0));

            // Fixed 40 by 80 unit column holding the orientation and lock buttons, spaced 10 units
            // apart.
            this.stackActions = new StackLayoutDefault
            {
                Orientation = StackOrientation.Vertical,
                WidthRequest = 40,
                HeightRequest = 80,
                Spacing = 10,
            };

            // Placed in the bottom right corner inside the padding, so it does not cover the other
            // elements.
            this.viewsLayoutInPortrait.Add(this.stackActions, new StackLayoutDefault()
            {
                Margin = new Thickness(phoneWidth - this.stackActions.WidthRequest - padding.Right, phoneHeight - this.stackActions.HeightRequest - padding.Bottom, 0, 0), // Display to do not cover elements visually.
                WidthRequest = this.stackActions.WidthRequest,
                HeightRequest = this.stackActions.HeightRequest,
                Rotation = 0,
                Orientation = StackOrientation.Vertical
            });
            // In landscape the column is turned, so its height is subtracted from the width and
            // its width from the height to stay in the corner.
            this.viewsLayoutInLandscape.Add(this.stackActions, new StackLayoutDefault()
            {
                Margin = new Thickness(phoneWidth - this.stackActions.HeightRequest - padding.Right, phoneHeight - this.stackActions.WidthRequest - padding.Bottom, 0, 0), // Display to do not cover elements visually.
                WidthRequest = this.stackActions.WidthRequest,
                HeightRequest = this.stackActions.HeightRequest,
                Rotation = 90,
                Orientation = StackOrientation.Vertical
            });

            // Rotation of the screen.
            this.orientationButton = new Image
            {
                HeightRequest = 35,
                WidthRequest = 35,
                Margin = 0,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = this.GetImageSourceFromPicturePageIndex(8),
            };
            // Tap handler for the orientation button, which is visible only while the page is
            // unlocked.
            TapGestureRecognizer tapGestureRecognizerRotate = new TapGestureRecognizer();
            tapGestureRecognizerRotate.Tapped += (sender, args) =>
            {
                // DoubleTapChecker filters quick repeated taps so one rotation step is applied per
                // tap.
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Steps the stored rotation 0, 90, 180, 270 and back to 0; the value is kept
                    // in settings, so it survives reopening the page.
                    Settings.TimeClockRotation = (Settings.TimeClockRotation + 90) % 360;

                    this.DisplayOrientation();
                });
            };

            this.orientationButton.GestureRecognizers.Add(tapGestureRecognizerRotate);

            this.stackActions.Children.Add(this.orientationButton);
            this.fullContentView.Children.Add(this.stackActions, Constraint.Constant(0), Constraint.Constant(0));

            // Lock button.
            this.lockButton = new Image
            {
                HeightRequest = 35,
                WidthRequest = 35,
                Margin = 0,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = this.GetImageSourceFromPicturePageIndex(6),
            };
            // Tap handler for the lock button, used both to lock and to unlock.
            TapGestureRecognizer tapGestureRecognizerLock = new TapGestureRecognizer();
            tapGestureRecognizerLock.Tapped += (sender, args) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }

                // Before parameters arrive there is no password to check, so the lock state
                // toggles without a prompt.
                if (this.timeClockParametersResponse == null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.SetLockMode(!this.isLocked);
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        bool unlockAllowed = true;

                        // If password defined.
                        if (this.isLocked && !string.IsNullOrEmpty(this.timeClockParametersResponse.UnlockPassword))
                        {
                            // A password is asked only when unlocking and the parameters define a
                            // non-empty UnlockPassword; locking never prompts.
                            var resultPassword = await this.DisplayPromptAsync(string.Empty, this.contentElement.Childs[10].Content, GlobalResources.Ok, GlobalResources.Cancel);

                            // DisplayPromptAsync returns null on cancel, which is also unequal to
                            // the password and so also blocks unlocking.
                            if (resultPassword != this.timeClockParametersResponse.UnlockPassword)
                            {
                                // If result is null, then viewing cancel button.
                                if (resultPassword != null)
                                {
                                    // Wrong text shows the message from child entry 11; a
                                    // cancelled prompt shows nothing.
                                    await this.DisplayAlert(string.Empty, this.contentElement.Childs[11].Content, GlobalResources.Ok);
                                }

                                unlockAllowed = false;
                            }
                        }

                        if (unlockAllowed)
                        {
                            this.SetLockMode(!this.isLocked);
                        }
                    });
                }
            };

            this.lockButton.GestureRecognizers.Add(tapGestureRecognizerLock);

            this.stackActions.Children.Add(this.lockButton);

            // Applies the stored rotation before the layout is returned, so the first frame
            // already uses it.
            this.DisplayOrientation();

            return this.fullContentView;
        }

        /// <summary>
        /// Display orientation.
        /// </summary>
        private void DisplayOrientation()
        {
            // Rotations 0 and 180 use the portrait templates and 90 and 270 the landscape ones;
            // 180 and 270 turn the whole layout upside down.
            if (Settings.TimeClockRotation == 0 || Settings.TimeClockRotation == 180)
            {
                if (Settings.TimeClockRotation == 180)
                {
                    this.fullContentView.Rotation = 180;
                }
                else
                {
                    this.fullContentView.Rotation = 0;
                }

                // Every view registered in the portrait dictionary receives its position, size and
                // rotation from its template.
                foreach (var viewLayout in this.viewsLayoutInPortrait)
                {
                    DisplayLayoutElement(viewLayout.Key, viewLayout.Value);
                }
            }
            else
            {
                // Any other stored value also lands in this branch with no extra rotation; the
                // button only produces the four steps.
                if (Settings.TimeClockRotation == 270)
                {
                    this.fullContentView.Rotation = 180;
                }
                else
                {
                    this.fullContentView.Rotation = 0;
                }

                foreach (var viewLayout in this.viewsLayoutInLandscape)
                {
                    DisplayLayoutElement(viewLayout.Key, viewLayout.Value);
                }
            }
        }

        /// <summary>
        /// Apply margins to view.
        /// </summary>
        /// <param name="view">View.</param>
        /// <param name="viewLayout">View with margins.</param>
        private static void DisplayLayoutElement(View view, View viewLayout)
        {
            // Unrotated templates use their margin as the top-left corner directly.
            double adjustementX = 0;
            double adjustementY = 0;
            // Rotation turns a view around its center, so for a 90 degree template the box is
            // moved to make its turned outline start at the margin.
            if (viewLayout.Rotation == 90)
            {
                // Example for width 200 and height 80: adjustementX = −100 + 40 = −60 and
                // adjustementY = −40 + 100 = 60, so the turned 80 by 200 box starts at the margin.
                adjustementX = -1 * viewLayout.WidthRequest / 2 + viewLayout.HeightRequest / 2;
                adjustementY = -1 * viewLayout.HeightRequest / 2 + viewLayout.WidthRequest / 2;
            }

            // Positions are set as constant constraints from the template margin; the template
            // view is never added to the page.
            RelativeLayout.SetXConstraint(view, Constraint.Constant(viewLayout.Margin.Left + adjustementX));
            RelativeLayout.SetYConstraint(view, Constraint.Constant(viewLayout.Margin.Top + adjustementY));

            // Size and rotation are copied to the live view; other template properties are ignored
            // except those copied below.
            view.WidthRequest = viewLayout.WidthRequest;
            view.HeightRequest = viewLayout.HeightRequest;
            view.Rotation = viewLayout.Rotation;

            // For label views only the alignment of the inner label is copied; text, font and
            // colors stay as built.
            if (view is LabelViewDefault label && viewLayout is LabelViewDefault viewLayoutAsLabel)
            {
                label.Label.HorizontalOptions = viewLayoutAsLabel.Label.HorizontalOptions;
                label.Label.VerticalOptions = viewLayoutAsLabel.Label.VerticalOptions;
                label.Label.HorizontalTextAlignment = viewLayoutAsLabel.Label.HorizontalTextAlignment;
                label.Label.VerticalTextAlignment = viewLayoutAsLabel.Label.VerticalTextAlignment;
            }

            // For stack layouts only the orientation is copied from the template.
            if (view is StackLayout stack && viewLayout is StackLayout viewLayoutAsStack)
            {
                stack.Orientation = viewLayoutAsStack.Orientation;
            }
        }

        /// <summary>
        /// Set mode to locked or unlocked.
        /// </summary>
        /// <param name="locked">Mode to locked.</param>
        private void SetLockMode(bool locked)
        {
            // The root page may be something other than MasterDetailPageFix, in which case the
            // gesture setting is skipped.
            var master = (Application.Current as App)?.MainPage as MasterDetailPageFix;

            if (locked)
            {
                // Locked: the rotation button is hidden, the lock button shows picture index 6,
                // and the bar, back button and side menu gestures are disabled.
                this.orientationButton.IsVisible = false;
                this.lockButton.Source = this.GetImageSourceFromPicturePageIndex(6);
                NavigationPage.SetHasNavigationBar(this, false);
                NavigationPage.SetHasBackButton(this, false);
                if (master != null)
                {
                    master.IsGestureEnabledIntern = false; // Don't open master detail to left
                }
            }
            else
            {
                // Unlocked: the rotation button appears, the lock button shows picture index 7,
                // and the bar, back button and side menu gestures return.
                this.orientationButton.IsVisible = true;
                this.lockButton.Source = this.GetImageSourceFromPicturePageIndex(7);
                NavigationPage.SetHasNavigationBar(this, true);
                NavigationPage.SetHasBackButton(this, true);
                if (master != null)
                {
                    master.IsGestureEnabledIntern = true; // Allow opening master detail to left
                }
            }

            // Assigned last, so the back button and pop hooks see the new state only after the
            // controls have changed.
            this.isLocked = locked;
        }

        /// <summary>
        /// Get displaying ImageSource from a picture index to use in the timeclock page.
        /// </summary>
        /// <param name="index">Picture index in the childs of the displayed page.</param>
        /// <returns>Image if currently existing, null if not synchronized.</returns>
        public ImageSource GetImageSourceFromPicturePageIndex(int index)
        {
            // Returns null when the model has no children, the index is negative, or the index is
            // past the last child.
            if (this.contentElement.Childs != null && index > -1 && this.contentElement.Childs.Count() > index)
            {
                // The child's Image value may be a path or address; an entry without an image also
                // gives null.
                var uri = this.contentElement.Childs[index]?.Image;

                if (!string.IsNullOrEmpty(uri))
                {
                    var fileSystemHook = DependencyService.Get<IFileSystemHook>();
                    var fileNameSource = uri;

                    // Only the part after the last slash names the local file: "a/b/logo.png"
                    // becomes "logo.png".
                    if (!string.IsNullOrEmpty(fileNameSource) && fileNameSource.Contains("/"))
                    {
                        fileNameSource = fileNameSource.Substring(fileNameSource.LastIndexOf("/") + 1);
                    }

                    // Local pictures live under medias/pictures in the folder given by the file
                    // system hook.
                    string fullPath = Path.Combine(fileSystemHook.LocalBaseFolder(Path.Combine("medias", "pictures")), fileNameSource);

                    // A downloaded copy is preferred; otherwise the source is built by UiHelper
                    // from the original Image value.
                    if (fileSystemHook.Exists(Path.Combine("medias", "pictures"), fileNameSource))
                    {
                        return ImageSource.FromFile(fullPath);
                    }
                    else
                    {
                        return UiHelper.GetImageSource(this.contentElement.Childs[index]?.Image);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Request the parameters of the time clock.
        /// </summary>
        private void GetContent()
        {
            // The request carries the account email and goes through the PageBase queue, so its
            // result comes back through CallResultOk or CallInvalidResult.
            Device.BeginInvokeOnMainThread(async () =>
            {
                TimeClockParametersRequest request = new TimeClockParametersRequest()
                {
                    TimeClockUser = Settings.Account.Email
                };

                CallerWaiting call = new CallerWaiting(CallKind.ObvaDexTimeClockParameters, UiHelper.LanguageForApiCall, false, request);
                await this.pageBase.EnqueueCaller(call);
            });
        }
        /// <summary>
        /// Synchronize the time with the server.
        /// </summary>
        private async void SynchronizeTime()
        {
            // Ticks start this method again while a call is running; the flag makes those extra
            // runs return at once.
            if (this.synchronizationRunning)
            {
                return;
            }

            synchronizationRunning = true;

            // Stays false unless every check below passes, and then decides how far the next
            // attempt is pushed out.
            bool synchronizationSuccessful = false;

            try
            {
                // A new HttpClient is used for each call, with a 10 second timeout.
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
                    httpClient.Timeout = new TimeSpan(0, 0, 10);

                    // The URL and body are built by ExternalApi like queued calls, but posted
                    // directly here, so the round trip can be timed around the request.
                    TimeClockServerTimeRequest request = new TimeClockServerTimeRequest()
                    {
                        TimeClockUser = Settings.Account.Email
                    };

                    CallerWaiting call = new CallerWaiting(CallKind.ObvaDexTimeClockServerTime, UiHelper.LanguageForApiCall, false, request);

                    var apiFullCallUrl = ExternalApi.BuildCallUrl(call.CallKind, call.Language, call.Parameters);

                    var httpContentRequest = new StringContent(ExternalApi.BuildCallPostContent(call.CallKind, call.Language, call.Parameters), Encoding.UTF8, "application/json");

                    // Taken just before the post; the round trip from here to callStop is used to
                    // correct for network delay.
                    DateTime callStart = DateTime.Now;
                    using (var response = await httpClient.PostAsync(apiFullCallUrl, httpContentRequest))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            DateTime callStop = DateTime.Now;

                            // Answers taking 10000 ms or more are ignored, because half of a long
                            // round trip gives a poor delay estimate.
                            if ((callStop - callStart).TotalMilliseconds < 10000)
                            {
                                var callerWaiting = call;

                                var stream = await response.Content.ReadAsStreamAsync();

                                // The body is parsed by DownloadParser for this call kind and must
                                // be a TimeClockServerTimeResponse, with no errors and a server
                                // time later than default(DateTime).
                                if (await DownloadParser.ParseJson(callerWaiting, stream) is TimeClockServerTimeResponse result)
                                {
                                    if (result.Errors.Count == 0)
                                    {
                                        if (result.ServerTime > default(DateTime))
                                        {
                                            // Half the network time, with the server's processing
                                            // time removed: a 400 ms round trip with
                                            // ProcessingTime 100 gives 150 ms.
                                            double mediumRoutageTimespan = ((callStop - callStart).TotalMilliseconds - result.ProcessingTime) / 2;

                                            // Server time is treated as stamped half the network
                                            // time before callStop: server 10:00:05.000 and
                                            // callStop 10:00:04.200 give a delta of 800 + 150 =
                                            // 950 ms.
                                            DeltaTimeInMilliseconds = (result.ServerTime - callStop).TotalMilliseconds + mediumRoutageTimespan;

                                            synchronizationSuccessful = true;

                                            // Both times use the device clock at callStop, the
                                            // same clock the timer compares against with nowDate.
                                            this.lastSynchronization = callStop;
                                            this.lastSuccessfulSynchronization = callStop;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Cleared even on an exception, so a later tick can start a new call.
                synchronizationRunning = false;
            }

            if (!synchronizationSuccessful)
            {
                var response = this.timeClockParametersResponse;

                if (response != null)
                {
                    // After a failed call, the last synchronization is backdated so the next
                    // attempt comes SynchronizationInSecondsError seconds later, not a full period
                    // later. With SynchronizationInSeconds 60 and an error value of 10, the time
                    // is set to now - 60 + 10. The "> 60 s" retry test then fires after about 10
                    // s, while the not-synchronized test still counts from the last success.
                    this.lastSynchronization = DateTime.Now.AddSeconds(-1 * (response.SynchronizationInSeconds)).AddSeconds(response.SynchronizationInSecondsError);
                }
                else
                {
                    // Without parameters the next attempt is counted from now; the timer itself
                    // only runs its checks once parameters exist.
                    this.lastSynchronization = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Display Content in fields.
        /// </summary>
        private void DisplayContent()
        {
            // Only the clock name comes from the parameters; other fields are used by the timer
            // and the lock button.
            if (this.timeClockParametersResponse != null)
            {
                this.timeClockNameText.Label.Text = this.timeClockParametersResponse.ClockName;
            }
        }

        /// <summary>
        /// Check offline pictures requests.
        /// </summary>
        private void CheckOfflinePictures()
        {
            // Collects the Image value of every child of type Image in the model.
            IList<string> imagesWanted = new List<string>();

            foreach (var childElement in this.contentElement.Childs)
            {
                if (childElement.ElementType == ElementType.Image)
                {
                    imagesWanted.Add(childElement.Image);
                }
            }

            // UiHelper returns the download requests for pictures not yet stored offline; an empty
            // list means nothing is queued.
            this.missingOfflinePicturesRequests = UiHelper.CheckMissingOfflinePictures(imagesWanted);

            // If request is started by this page and start by dequeue if during a moment there is some requests waiting.
            if (this.missingOfflinePicturesRequests.Count > 0)
            {
                // Only the first missing picture is queued here; CallResultOk queues the next one
                // after each download completes.
                string fileNameOnly = this.missingOfflinePicturesRequests[0].FileName.Substring(this.missingOfflinePicturesRequests[0].FileName.LastIndexOf("/", StringComparison.Ordinal) + 1);

                // Parameters are the request, the folder and the file name; CallResultOk reads the
                // file name back as Parameters[2], so this order must stay the same.
                this.pageBase.EnqueueCaller(new CallerWaiting(CallKind.DownloadPicture, UiHelper.LanguageForApiCall, true, this.missingOfflinePicturesRequests[0], Path.Combine("medias", "pictures"), fileNameOnly));
            }
        }

        #endregion

        #region Interface implementation

        /// <inheritdoc />
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // Completion is forwarded to PageBase, which reports back through CallResultOk or
            // CallInvalidResult.
            this.pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <inheritdoc />
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // The waiting indicator is hidden before falling back, whatever the call kind was.
            this.pageBase?.HideWaiting();

            // A failed parameter call falls back to the last cached parameters; with no cache the
            // user sees a general network error.
            if (!string.IsNullOrEmpty(Settings.TimeClockParams))
            {
                // Restores the parameters so the timer can start its display and synchronization
                // on the next tick.
                this.timeClockParametersResponse = JsonConvert.DeserializeObject<TimeClockParametersResponse>(Settings.TimeClockParams);

                Device.BeginInvokeOnMainThread(() =>
                {
                    this.DisplayContent();
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
                });
            }
        }

        /// <inheritdoc />
        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // Parameters are accepted only when the response holds neither errors nor warnings;
            // otherwise CheckIfNoWarningAndError has already shown them.
            if (callerWaiting.CallKind == CallKind.ObvaDexTimeClockParameters && result is TimeClockParametersResponse parameters && 
                this.CheckIfNoWarningAndError(parameters))
            {
                this.timeClockParametersResponse = parameters;

                // The accepted parameters are cached as JSON in settings for offline opening and
                // for CallInvalidResult.
                Settings.TimeClockParams = JsonConvert.SerializeObject(parameters);

                Device.BeginInvokeOnMainThread(() =>
                {
                    this.DisplayContent();
                });

                // Picture downloads start only after parameters are accepted, so a rejected
                // response downloads nothing.
                this.CheckOfflinePictures();
            }
            else if (callerWaiting.CallKind == CallKind.DownloadPicture && this.missingOfflinePicturesRequests != null)
            {
                // Remove this request from the ones we are waiting for.
                for (int i = this.missingOfflinePicturesRequests.Count - 1; i >= 0; --i)
                {
                    // Every waiting request whose file name matches the finished download is
                    // removed; walking backwards keeps RemoveAt from skipping entries.
                    string fileNameOnly = this.missingOfflinePicturesRequests[i].FileName.Substring(this.missingOfflinePicturesRequests[i].FileName.LastIndexOf("/", StringComparison.Ordinal) + 1);

                    if (callerWaiting.Parameters[2].ToString() == fileNameOnly)
                    {
                        this.missingOfflinePicturesRequests.RemoveAt(i);
                    }
                }

                // Downloads are chained one after another: each completion queues the next missing
                // picture.
                if (this.missingOfflinePicturesRequests.Count > 0)
                {
                    string fileNameOnly = this.missingOfflinePicturesRequests[0].FileName.Substring(this.missingOfflinePicturesRequests[0].FileName.LastIndexOf("/", StringComparison.Ordinal) + 1);

                    this.pageBase.EnqueueCaller(new CallerWaiting(CallKind.DownloadPicture, UiHelper.LanguageForApiCall, true, this.missingOfflinePicturesRequests[0], Path.Combine("medias", "pictures"), fileNameOnly));
                }
                else
                {
                    // Display logo when available.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // When the list is empty the logo is reloaded, so a freshly downloaded
                        // local file replaces the earlier source.
                        this.logoImage.Source = this.GetImageSourceFromPicturePageIndex(5);
                    });
                }
            }

            // Runs for every call kind, including ones this page does not handle above.
            this.pageBase?.HideWaiting();
        }

        /// <inheritdoc />
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            // Builds one message with each error and each warning on its own line, errors first.
            string errorsOrWarnings = string.Empty;
            foreach (var error in responseBase.Errors)
            {
                errorsOrWarnings = errorsOrWarnings + error.Message + "\n";
            }

            foreach (var warning in responseBase.Warnings)
            {
                errorsOrWarnings = errorsOrWarnings + warning.Message + "\n";
            }

            // Any single error or warning shows the combined text in an alert and makes the caller
            // reject the response.
            if (errorsOrWarnings != string.Empty)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                });
                return false;
            }

            return true;
        }
        
        /// <inheritdoc />
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            // Returns the same fixed Uri for every call; callerWaiting is not used.
            return new Uri("http://www.telrevio.ch/");
        }

        #endregion
    }
}
