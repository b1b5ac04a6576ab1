/*
 * Shows a full-screen time clock with the server-corrected date and time, a QR code that changes
 * each minute and is built from the project's company, project and signature data, and two icons
 * for network and synchronization state. On first appearance BuildLayout creates the views and
 * moves each one to the place given by its template view. After a UI animation delay, a one-second
 * timer refreshes the labels, rebuilds the QR code when the minute or the sync state changes,
 * updates the icons and starts SynchronizeTime in the background. SynchronizeTime posts a
 * server-time request and stores the estimated offset in the static DeltaTimeInMilliseconds, which
 * every tick adds to the local clock. The timer keeps running until the page is destroyed, which
 * clears viewInExecution; the remaining members pass API callbacks to the shared PageBase or show
 * alerts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

using Xamarin.Forms;
using Xamarin.Essentials;

using SkiaSharp;

using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;

using MobileApp.Logic.Service;
using MobileApp.Helpers;
using MobileApp.Resources;

using MobileApp.Common.Enums;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui;
using MobileApp.Ui.Extension;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Container;

using MobileApp.Logic;
using MobileApp.Specific.Logic.ObvaDex;

namespace MobileApp.Specific.Ui.ObvaDex
{
	/// <summary>
	/// Page that holds both the one-second display timer and the time synchronization state. Most
	/// nullable timestamps below hold local DateTime.Now values. The exceptions are
	/// lastDateDisplayed, lastTimeDisplayed and lastqrCodeDate, which hold offset-corrected time.
	/// </summary>
	public class TimeClockProjectManagerObvaDex : ContentPageExtended, IApiCallerDone
	{
		/// <summary>
		/// Milliseconds added to the local clock to get server time. It is static, so every
		/// instance shares the last measured offset. It stays 0, which means plain local time,
		/// until a synchronization succeeds.
		/// </summary>
		static public double DeltaTimeInMilliseconds { get; set; } = 0.0;

        private PageBase pageBase = null;
        private DataContentPageElement contentElement = null;

        /// <summary>
        /// Both styles are static, so each construction of this page replaces the styles that every
        /// instance reads.
        /// </summary>
        private static DesignStylePage currentDesignStyleContainer = null;
        private static DesignStylePage currentDesignStyleApp = null;

        private DateTime? lastDateDisplayed = null;
        private DateTime? lastTimeDisplayed = null;
        /// <summary>
        /// lastSynchronization marks when the last attempt counts as done and schedules the next
        /// request. lastSuccessfulSynchronization moves only on success and decides whether the
        /// clock shows as synchronized.
        /// </summary>
        private DateTime? lastSynchronization = null;
        private DateTime? lastSuccessfulSynchronization = null;
        /// <summary>
        /// Local time at the previous tick, used to detect a jump of the device clock between two
        /// ticks.
        /// </summary>
        private DateTime? lastLocalTime = null;
        private DateTime? refreshDisplayTimerLastExecution = null;

        private LabelViewDefault dateText = null;
        private LabelExtendedViewDefault timeText = null;
        private LabelExtendedViewDefault secondsText = null;

        /// <summary>
        /// Set while a SynchronizeTime call is in flight. A call made while it is set returns
        /// without sending a request.
        /// </summary>
        private bool synchronizationRunning = false;

        private Image networkStateImage = null;
        private Image synchronizationStateImage = null;

        /// <summary>
        /// Icon states currently shown. Each tick compares them with the live state, so the image
        /// sources change only on a transition.
        /// </summary>
        private bool isNetworkOn = false;
        private bool isSynchronized = false;

        private FFImageLoading.Forms.CachedImage qrcodeImage = null;
        private DateTime? lastqrCodeDate = null;

        private Image logoImage = null;

        /// <summary>
        /// Sync state used for the last QR code, where true means not synchronized. A change of
        /// this state forces a new code within the same minute.
        /// </summary>
        private bool lastSynchronizationState = false;

        /// <summary>
        /// Read once when the page is created. The timer uses its synchronization interval, and the
        /// QR code uses its identifiers and key.
        /// </summary>
        private ProjectInfoResponse projectInfoResponse = ObvaDexManager.Instance().ProjectInfoResponse;
        private RelativeLayout fullContentView = null;

        /// <summary>
        /// Maps each view placed in fullContentView to a template view. DisplayLayoutElement copies
        /// the template's margin, size, rotation and alignment onto the view.
        /// </summary>
        Dictionary<View, View> viewsLayoutInPortrait = new Dictionary<View, View>();

        private bool firstAppearing = true;
        /// <summary>
        /// The timer callback returns this value, so clearing it stops the one-second timer. It is
        /// volatile so the timer reads the latest value.
        /// </summary>
        private volatile bool viewInExecution = true;

        public TimeClockProjectManagerObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
		{
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }
            this.contentElement = contentElement;

            IsModal = isModal;

            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            // PageBase wraps this page. It prepares the content panel and later handles the
            // waiting indicator and API callbacks.
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            currentDesignStyleContainer = this.contentElement.DesignStylePageSafe();
            // The app's default page style is used only to format the bar title.
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Background.BackgroundColor);
            Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyleApp);

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The layout and the timer are created only once. Later appearances reuse them, and
            // the timer keeps running while the page is hidden because only destruction stops it.
            if (firstAppearing)
            {
                firstAppearing = false;

                View portraitView = BuildLayout();
               
                // PreparePanel wraps the relative layout in the page's common panel.
                Content = pageBase.PreparePanel(portraitView, false);

                // Display work and the timer start only after UiConstants.DelayForUiAnimation and
                // then run on the main thread. Until the first tick, the labels are empty and the
                // icons are hidden.
                Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith(task =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DisplayContent();
                        // Device.StartTimer calls this body every second on the main thread and
                        // repeats it while the body returns true.
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {
                            try
                            {
                                // stopRefresh is true when the previous completed tick ran under 5
                                // s ago, meaning the timer has been ticking steadily. Only then is
                                // a jump of the local clock checked below.
                                bool stopRefresh = refreshDisplayTimerLastExecution != null ? (DateTime.Now - refreshDisplayTimerLastExecution.Value).TotalSeconds < 5 : false;
                                DateTime now = DateTime.Now;
                                // Example: with an offset of 2150 ms, a local time of 14:07:40.000
                                // is shown as 14:07:42.150.
                                DateTime nowDateReal = now.AddMilliseconds(DeltaTimeInMilliseconds);
                                // Truncates to the minute, so 14:07:42.150 becomes 14:07:00.000.
                                // The QR code is built from this value.
                                DateTime nowDateRealNoSeconds = nowDateReal.AddSeconds(-1 * nowDateReal.Second).AddMilliseconds(-1 * nowDateReal.Millisecond);

                                // The date label is rebuilt only when the corrected day changes.
                                // lastDateDisplayed is set inside the main-thread call, so while
                                // dateText is not built the next tick tries again.
                                if (lastDateDisplayed == null || lastDateDisplayed.Value.Date != nowDateReal.Date)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        if (dateText != null)
                                        {
                                            System.Globalization.CultureInfo culture = Languages.CultureForLanguage(Settings.CurrentLanguage);
                                            // Shows the day name, day number, month name and year,
                                            // separated by spaces, in the culture of the current
                                            // app language.
                                            dateText.Label.Text = culture.DateTimeFormat.GetDayName(nowDateReal.Date.DayOfWeek) + " " + nowDateReal.Date.Day.ToString() + " " + culture.DateTimeFormat.GetMonthName(nowDateReal.Date.Month) + " " + nowDateReal.Date.Year.ToString();
                                            lastDateDisplayed = nowDateReal.Date;
                                        }
                                    });
                                }
                                // Compares values to the second, so the time and seconds labels
                                // change once per displayed second.
                                if (lastTimeDisplayed == null || lastTimeDisplayed.Value.ToString("yyyyMMddHHmmss") != nowDateReal.ToString("yyyyMMddHHmmss"))
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        if (timeText != null)
                                        {
                                            // Hours and minutes go in the large label, and seconds
                                            // go in the smaller label beside it.
                                            timeText.Label.Text = nowDateReal.ToString("HH:mm");
                                            secondsText.Label.Text = nowDateReal.ToString("ss");
                                            lastTimeDisplayed = nowDateReal;
                                        }
                                    });
                                }

                                if (stopRefresh)
                                {
                                    if (lastLocalTime != null)
                                    {
                                        // If the local clock moved more than 10 s between ticks,
                                        // both timestamps are cleared. The clock then shows as
                                        // unsynchronized, and a new request starts in this same
                                        // tick because lastSynchronization is null.
                                        if (Math.Abs((lastLocalTime.Value - now).TotalSeconds) > 10)
                                        {
                                            lastSynchronization = null;
                                            lastSuccessfulSynchronization = null;
                                        }
                                    }
                                }
                                bool isConnected = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
                                // The clock is unsynchronized when offline, when no sync has ever
                                // succeeded, or when the last success is older than twice the
                                // interval. For example, with SynchronizationInSeconds at 60, a
                                // last success 130 s ago counts as unsynchronized.
                                bool isNotSynchronized = !isConnected || !lastSuccessfulSynchronization.HasValue || (now - lastSuccessfulSynchronization.Value).TotalSeconds > 2 * projectInfoResponse.SynchronizationInSeconds;

                                // A new QR code is built on the first tick, when the corrected
                                // minute changes, or when the sync state flips.
                                if (lastqrCodeDate == null || (lastqrCodeDate.Value.ToString("yyyyMMddHHmm") != nowDateRealNoSeconds.ToString("yyyyMMddHHmm") || lastSynchronizationState != isNotSynchronized))
                                {
                                    lastqrCodeDate = nowDateRealNoSeconds;
                                    // FromStream defers generation until the image loads. The
                                    // lambda captures this tick's minute and state, so later ticks
                                    // don't alter the code it produces.
                                    ImageSource imageSource = ImageSource.FromStream(() =>
                                    {
                                        // Encodes the project's company, project and signature key
                                        // together with the truncated minute and the synchronized
                                        // flag.
                                        return new System.IO.MemoryStream(ObvaDexManager.TimeClockQRCodeImage(new TimeClockParametersResponse()
                                        {
                                            CompanyId = projectInfoResponse.CompanyId,
                                            ProjectId = projectInfoResponse.ProjectId,
                                            SignatureKey = projectInfoResponse.SignatureKey
                                        }, nowDateRealNoSeconds, !isNotSynchronized, true));
                                    });

                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        qrcodeImage.Source = imageSource;
                                    });

                                    lastSynchronizationState = isNotSynchronized;
                                }

                                if (isConnected)
                                {
                                    // Resynchronizes once the interval has passed, well before the
                                    // 2x limit that marks the clock unsynchronized. A missing
                                    // lastSynchronization means a sync is due at once.
                                    if (!lastSynchronization.HasValue || (now - lastSynchronization.Value).TotalSeconds > projectInfoResponse.SynchronizationInSeconds)
                                    {
                                        // Runs on a pool thread. SynchronizeTime returns at once
                                        // while a request is pending, so a tick in that window
                                        // sends nothing extra.
                                        Task.Run(() =>
                                        {
                                            SynchronizeTime();
                                        });
                                    }
                                }

                                // The icons are built hidden and are shown from the first tick on.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    networkStateImage.IsVisible = true;
                                    synchronizationStateImage.IsVisible = true;
                                });

                                // The network icon is swapped only when connectivity changes.
                                if (isNetworkOn != isConnected)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        if (isConnected)
                                        {
                                            networkStateImage.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)PicturePageIndex.NetworkOnOff.On);
                                        }
                                        else
                                        {
                                            networkStateImage.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)PicturePageIndex.NetworkOnOff.Off);
                                        }
                                        // The shown state is recorded only when an image was
                                        // found, so a missing image is tried again on the next
                                        // tick.
                                        if (networkStateImage.Source != null)
                                        {
                                            isNetworkOn = isConnected;
                                        }
                                    });
                                }

                                // isSynchronized holds the positive form of the state, hence the
                                // double negation in this comparison.
                                if (isSynchronized != !isNotSynchronized)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        if (!isNotSynchronized)
                                        {
                                            synchronizationStateImage.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)PicturePageIndex.SynchronizationOnOff.On);
                                        }
                                        else
                                        {
                                            synchronizationStateImage.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)PicturePageIndex.SynchronizationOnOff.Off);
                                        }
                                        if (synchronizationStateImage.Source != null)
                                        {
                                            isSynchronized = !isNotSynchronized;
                                        }
                                    });
                                }
                                // Both stamps are set only when a tick finishes without an
                                // exception. After an InvalidOperationException the next tick
                                // still compares against the older values.
                                lastLocalTime = now;
                                refreshDisplayTimerLastExecution = DateTime.Now;
                            }
                            catch (InvalidOperationException)
                            {

                            }
                            // The timer repeats while viewInExecution is true, including after a
                            // caught exception.
                            return viewInExecution;
                        });
                    });
                });

                pageBase.OnAppearing();
            }
        }
        protected override void OnDisappearing()
        {
            CleanUp(false);
            base.OnDisappearing();
  
        }
        protected override void DisappearedHook()
        {
            CleanUp(false);
            base.DisappearedHook();
        }
        protected override void PageHiddenHook()
        {
            CleanUp(false);
        }
        protected override void PageDestroyedHook()
        {
            CleanUp(true);
        }
        protected override bool PopAllowedHook()
        {
            return true;
        }
        protected override bool CancellableBackHook()
        {
            return true;
        }
        /// <summary>
        /// Only a destroyed page clears viewInExecution and so stops the timer. Hiding and
        /// disappearing call CleanUp(false), which leaves the timer running.
        /// </summary>
        private void CleanUp(bool destroyed)
        {
            if (destroyed)
            {
                viewInExecution = false;
            }
        }
        /// <summary>
        /// Sizes every view from the screen. ratio scales against a reference width of 375, so a
        /// 414-wide screen gives about 1.104. Each view is first added at (0,0), then
        /// DisplayOrientation moves it using its template in viewsLayoutInPortrait.
        /// </summary>
        private View BuildLayout()
        {
            float width = UiHelper.DeviceWidth;
            float height = UiHelper.DeviceHeight;
            height -= UiHelper.PlatformDeviceHeightDeduce;

            double ratio = width / 375.0f;
            Thickness paddingPlatform = currentDesignStyleContainer.PaddingPlatform;
            // Adds 20 scaled units to the style's platform padding on each side.
            Thickness paddingElements = new Thickness(
                paddingPlatform.Left + (20.0 * ratio), paddingPlatform.Top + (20.0 * ratio), paddingPlatform.Right + (20.0 * ratio), paddingPlatform.Bottom + (20.0 * ratio));

            fullContentView = new RelativeLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Example with width 375 and height 667 after the deduction: ratio is 1 and sliderSize
            // is 80. stackHeight is min(375-80-80, 120) = 120. qrCodeSize is
            // min(667-80-120-70-30-20, 667/2-50) = min(347, 283.5) = 283.5.
            double sliderSize = 80.0 * ratio;
            double sliderSetSize = 30.0;
            double stackHeight = Math.Min(width - sliderSize - 80.0, 120.0) * ratio;

            double qrCodeSize = Math.Min(height - sliderSize - stackHeight - 70.0 - sliderSetSize - 20.0, height / 2.0 - 50.0);

            dateText = new LabelViewDefault(
                currentDesignStyleContainer
            )
            {
                IsClippedToBounds = true,
                Padding = 0,
                Label = { Text = string.Empty, TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Text.TextColor), FontSize = 20.0 * ratio, FontAttributes = FontAttributes.None }
            };

            // Date row template: full width and sliderSize tall at the top, with text centered
            // both ways.
            viewsLayoutInPortrait.Add(dateText, new LabelViewDefault(currentDesignStyleContainer)
            {
                Margin = new Thickness(0.0, 0, 0.0, 0),
                WidthRequest = width,
                HeightRequest = sliderSize,
                Rotation = 0.0,
                Label = { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center }
            });

            fullContentView.Children.Add(dateText,
                                                Constraint.Constant(0),
                                                Constraint.Constant(0),
                                                null,
                                                null);

            StackLayoutDefault stackTime = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = stackHeight,
            };

            // The time row sits right under the date row. It leaves sliderSetSize free on the
            // right for the status icons.
            viewsLayoutInPortrait.Add(stackTime, new StackLayoutDefault()
            {
                Margin = new Thickness(0.0, sliderSize, 0.0, 0),
                WidthRequest = width - sliderSetSize,
                HeightRequest = stackHeight,
                Rotation = 0.0,
                Orientation = StackOrientation.Horizontal,
            });

            // Empty FillAndExpand views on both sides center the time and seconds labels as one
            // group.
            StackLayoutDefault stackInnerTime = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new ContentView() { HorizontalOptions = LayoutOptions.FillAndExpand },

                    (timeText = new LabelExtendedViewDefault(1, currentDesignStyleContainer)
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
                            FontSize = 60.0 * ratio,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalTextAlignment = TextAlignment.Start,
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.End,
                        }
                    }),

                    (secondsText = new LabelExtendedViewDefault(1, currentDesignStyleContainer)
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Fill,
                        IsClippedToBounds = true,
                        Padding = 0,
                        Margin = new Thickness(10.0, 0, 0.0, 0),
                        Label =
                        {
                            Margin = new Thickness(0.0, 0,0.0, 9.0 * ratio),
                            Text = string.Empty,
                            TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Text.TextColor),
                            FontSize = 30.0 * ratio,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalTextAlignment = TextAlignment.Start,
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.End,
                        }
                    }),

                     new ContentView() { HorizontalOptions = LayoutOptions.FillAndExpand },
                },
            };

            stackTime.Children.Add(stackInnerTime);

            fullContentView.Children.Add(stackTime,
                                                Constraint.Constant(0),
                                                Constraint.Constant(0),
                                                null,
                                                null);


            StackLayoutDefault stack = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
            };

            // The inner stack is centered inside stackLayout, and stackLayout is the view
            // positioned as the icon column.
            StackLayoutDefault stackLayout = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            stackLayout.Children.Add(stack);


            // Icon column template: sliderSetSize wide at the right edge, inside the right
            // padding, and as tall as the time row.
            viewsLayoutInPortrait.Add(stackLayout, new StackLayoutDefault()
            {
                Margin = new Thickness(width - sliderSetSize - paddingElements.Right, sliderSize, 0.0, 0),
                WidthRequest = sliderSetSize,
                HeightRequest = stackHeight,
                Rotation = 0.0,
                Orientation = StackOrientation.Vertical,
            });

            fullContentView.Children.Add(stackLayout,
                                                Constraint.Constant(0),
                                                Constraint.Constant(0),
                                                null,
                                                null);

            // Expanding spacers above and below the icons center them vertically in the column.
            stack.Children.Add(new ContentView() { VerticalOptions = LayoutOptions.FillAndExpand });

            // Starts with the off image and hidden. The timer shows the icon and swaps its source.
            stack.Children.Add(networkStateImage = new Image { 
                WidthRequest = 20,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)PicturePageIndex.NetworkOnOff.Off),
                IsVisible = false,
                Margin = 5.0,
            });

            stack.Children.Add(synchronizationStateImage = new Image { 
                WidthRequest = 20,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)PicturePageIndex.SynchronizationOnOff.Off),
                IsVisible = false,
                Margin = 5.0,
            });

            stack.Children.Add(new ContentView() { VerticalOptions = LayoutOptions.FillAndExpand });

            // Square QR image sized by qrCodeSize. Its source is set only by the timer.
            qrcodeImage = new FFImageLoading.Forms.CachedImage { WidthRequest = qrCodeSize, HeightRequest = qrCodeSize };

            StackLayoutDefault stackQrCode = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // The QR row starts 20 below the time row, spans the full width and is as tall as the
            // image. The spacers around the image center it.
            viewsLayoutInPortrait.Add(stackQrCode, new StackLayoutDefault()
            {
                Margin = new Thickness(0.0, sliderSize + stackHeight + 20.0, 0.0, 0),
                WidthRequest = width,
                HeightRequest = qrcodeImage.HeightRequest,
                Rotation = 0.0,
                Orientation = StackOrientation.Vertical,
            });

            stackQrCode.Children.Add(new ContentView() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand });
            stackQrCode.Children.Add(qrcodeImage);
            stackQrCode.Children.Add(new ContentView() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand });

            fullContentView.Children.Add(stackQrCode,
                                                Constraint.Constant(0),
                                                Constraint.Constant(0),
                                                null,
                                                null);

            // The title text comes from the first child of the content element, so that element
            // needs at least one child.
            LabelViewDefault labelTitle = new LabelViewDefault(currentDesignStyleContainer)
            {
                IsClippedToBounds = true,
                Padding = 0,
                Label = { Text = contentElement.Childs[0].Content, TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleContainer.Text.TextColor), FontSize = 20, FontAttributes = FontAttributes.None }
            };
            // A 70-tall band whose top sits at height minus 70, minus sliderSetSize, minus the
            // bottom padding, just above the logo band.
            viewsLayoutInPortrait.Add(labelTitle, new LabelViewDefault(currentDesignStyleContainer)
            {
                Margin = new Thickness(0.0, height - 70.0 - sliderSetSize - paddingElements.Bottom, 0.0, 0),
                WidthRequest = width,
                HeightRequest = 70.0,
                Rotation = 0.0,
                Label = { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center }
            });

            fullContentView.Children.Add(labelTitle,
                                                Constraint.Constant(0),
                                                Constraint.Constant(0),
                                                null,
                                                null);


            // The logo is a plain Image, so DisplayLayoutElement copies only its position, size
            // and rotation. Its own margin and aspect are kept.
            viewsLayoutInPortrait.Add(logoImage = new Image() {
                HeightRequest = 30.0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(PicturePageIndex.SlipmanTelrevioLogo),
                Margin = new Thickness(5.0, 5.0, 5.0, 30.0),
            }, new Image() { 
                Margin = new Thickness(0.0, height - 30.0 - paddingElements.Bottom, 0.0, 0),
                WidthRequest = width,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30.0,
                Rotation = 0.0,
            });
            
            fullContentView.Children.Add(logoImage,
                                                Constraint.Constant(0),
                                                Constraint.Constant(0),
                                                null,
                                                null);

            // Must run after all entries are added to viewsLayoutInPortrait, because only those
            // views get positioned.
            DisplayOrientation();

            return fullContentView;
        }
        /// <summary>
        /// Resets the container's rotation, then applies each template in the dictionary's order.
        /// </summary>
        private void DisplayOrientation()
        {
            fullContentView.Rotation = 0.0;

            foreach (KeyValuePair<View, View> entry in viewsLayoutInPortrait)
            {
                DisplayLayoutElement(entry.Key, entry.Value);
            }
        }
        /// <summary>
        /// Sets the view's position from the template's left and top margins as constant
        /// constraints. It copies size and rotation, plus text alignment for labels and orientation
        /// for stacks. The template must be the same kind as the view, since the casts below depend
        /// on it.
        /// </summary>
        private static void DisplayLayoutElement(View view, View viewLayout)
        {
            double xOffset = 0.0;
            double yOffset = 0.0;
            // Rotation turns around the center, so a rotated box is shifted back. For a 300 by 100
            // template, xOffset is -100 and yOffset is 100, which puts the turned 100 by 300 box's
            // top-left at the margin. Every template built in BuildLayout uses rotation 0, so no
            // offset applies there.
            if (viewLayout.Rotation == 90.0)
            {
                xOffset = (-viewLayout.WidthRequest / 2.0) + (viewLayout.HeightRequest / 2.0);
                yOffset = (-viewLayout.HeightRequest / 2.0) + (viewLayout.WidthRequest / 2.0);
            }

            RelativeLayout.SetXConstraint(view, Constraint.Constant(viewLayout.Margin.Left + xOffset));
            RelativeLayout.SetYConstraint(view, Constraint.Constant(viewLayout.Margin.Top + yOffset));
            view.WidthRequest = viewLayout.WidthRequest;
            view.HeightRequest = viewLayout.HeightRequest;
            view.Rotation = viewLayout.Rotation;

            if (view is LabelViewDefault labelViewDefault)
            {
                LabelViewDefault labelViewDefaultLayout = viewLayout as LabelViewDefault;

                labelViewDefault.Label.HorizontalOptions = labelViewDefaultLayout.Label.HorizontalOptions;
                labelViewDefault.Label.VerticalOptions = labelViewDefaultLayout.Label.VerticalOptions;
                labelViewDefault.Label.HorizontalTextAlignment = labelViewDefaultLayout.Label.HorizontalTextAlignment;
                labelViewDefault.Label.VerticalTextAlignment = labelViewDefaultLayout.Label.VerticalTextAlignment;
            }

            if (view is StackLayout stackLayoutDefault)
            {
                StackLayout stackLayoutDefaultLayout = viewLayout as StackLayout;

                stackLayoutDefault.Orientation = stackLayoutDefaultLayout.Orientation;
            }
        }
        /// <summary>
        /// Measures the offset between server and local clocks with one POST request and stores it
        /// in DeltaTimeInMilliseconds. It returns to its caller at the first await. Any exception
        /// inside the request is swallowed and handled as a failed attempt.
        /// </summary>
        private async void SynchronizeTime()
        {
            if (synchronizationRunning)
            {
                return;
            }
            synchronizationRunning = true;
            bool synchronizationSuccessful = false;
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("*/*"));
                    // The whole request, including the response, has ten seconds.
                    httpClient.Timeout = new TimeSpan(0, 0, 10);

                    TimeClockServerTimeRequest timeClockServerTimeRequest = new TimeClockServerTimeRequest() {
                        EmployeeUser = Settings.Account.Email,
                    };
                    // The call descriptor supplies the kind, language and parameters from which
                    // ExternalApi builds the URL and the JSON body.
                    CallerWaiting call = new CallerWaiting(CallKind.ObvaDexTimeClockServerTime, UiHelper.LanguageForApiCall, false, timeClockServerTimeRequest);
                    string url = ExternalApi.BuildCallUrl(call.CallKind, call.Language, call.Parameters);
                    HttpContent content = new StringContent(ExternalApi.BuildCallPostContent(call.CallKind, call.Language, call.Parameters), System.Text.Encoding.UTF8, "application/json");
                    // callStart and callStop bracket the round trip, which is used to estimate
                    // transit time.
                    DateTime callStart = DateTime.Now;
                    using (HttpResponseMessage response = await httpClient.PostAsync(url, content))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            DateTime callStop = DateTime.Now;
                            // Only a response that came back within 10 s is used.
                            if ((callStop - callStart).TotalMilliseconds < 10000.0)
                            {
                                CallerWaiting callerWaiting = call;
                                System.IO.Stream stream = await response.Content.ReadAsStreamAsync();
                                TimeClockServerTimeResponse timeClockServerTimeResponse = await DownloadParser.ParseJson(callerWaiting, stream) as TimeClockServerTimeResponse;

                                if (timeClockServerTimeResponse.Errors.Count == 0)
                                {
                                    // A default ServerTime counts as missing and leads to the
                                    // failure path.
                                    if (timeClockServerTimeResponse.ServerTime > default(DateTime))
                                    {
                                        // Example: a 400 ms round trip with 100 ms server
                                        // processing gives factorReceiveSend = 150. A ServerTime
                                        // 2000 ms after callStop then gives an offset of 2150 ms.
                                        double deltaTimeFromCallMiddle = (timeClockServerTimeResponse.ServerTime - callStop).TotalMilliseconds;
                                        double factorReceiveSend = ((callStop - callStart).TotalMilliseconds - timeClockServerTimeResponse.ProcessingTime) / 2.0;
                                        DeltaTimeInMilliseconds = deltaTimeFromCallMiddle + factorReceiveSend;
                                        synchronizationSuccessful = true;
                                        // Both stamps use the local clock, matching the local now
                                        // that the timer compares against.
                                        lastSynchronization = DateTime.Now;
                                        lastSuccessfulSynchronization = lastSynchronization;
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
                // Cleared in finally, so a failed or thrown request does not block later attempts.
                synchronizationRunning = false;
            }
            if (!synchronizationSuccessful)
            {
                ProjectInfoResponse projectInfoResponse = this.projectInfoResponse;
                if (projectInfoResponse != null)
                {
                    // Backdates the attempt so the next tick's interval test passes after
                    // SynchronizationInSecondsError seconds. For example, an interval of 300 and
                    // an error value of 30 set it to now minus 270, so a retry starts about 30 s
                    // later. lastSuccessfulSynchronization is left unchanged.
                    lastSynchronization = DateTime.Now.AddSeconds(-1 * projectInfoResponse.SynchronizationInSeconds).AddSeconds(projectInfoResponse.SynchronizationInSecondsError);
                }
                else
                {
                    lastSynchronization = DateTime.Now;
                }
            }
        }
        private void DisplayContent()
        {
        }
        #region IApiCallerDone implementation

        /// <summary>
        /// Passes the finished call to PageBase and does nothing when pageBase is null.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }
        #endregion
        #region IApiCallerAbstract implementation
        /// <summary>
        /// Hides the waiting indicator and shows a general network-error alert on the main thread.
        /// The result is not inspected.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }
            pageBase?.HideWaiting();

            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
            });
        }
        /// <summary>
        /// Only hides the waiting indicator; the result is not used here.
        /// </summary>
        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }
            pageBase?.HideWaiting();
        }
        /// <summary>
        /// Joins every error message and then every warning message, each followed by a newline.
        /// Any message leads to one alert showing all of them and a return of false; with none, it
        /// returns true and shows no alert.
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            string errorsOrWarnings = string.Empty;
            foreach (ResponseStatusItem responseStatusItem in responseBase.Errors)
            {
                errorsOrWarnings += responseStatusItem.Message + "\n";
            }
            foreach (ResponseStatusItem responseStatusItem in responseBase.Warnings)
            {
                errorsOrWarnings += responseStatusItem.Message + "\n";
            }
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
        /// <summary>
        /// Returns the same fixed address for every call, whatever callerWaiting holds.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri("http://www.vendor.example/");
        }
        #endregion
    }
}
