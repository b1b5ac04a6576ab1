/*
 * Runs a full-screen exposition page that loops a frame animation and a scan indicator while it
 * waits for the nearest beacon, or for a tap on a numbered button when beacons are off. It then
 * slides up a panel for the matching exposition page and plays that page's audio. One 50 ms timer,
 * started on first appearance, drives four separate state machines (main, cerf, scan, bird). Each
 * machine compares the time since its own start stamp with millisecond thresholds built in the
 * constructor. Beacon events and taps only set state: the timer opens the panel after a delay, and
 * playback starts once both the bird intro and the audio download have finished. Closing the
 * panel, by button or when the audio ends, resets the machines and records the beacon in settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Helper;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Converters;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using Xamarin.Forms;
using View = Xamarin.Forms.View;

namespace MobileApp.Specific.Ui
{
    public class MainPageExpocs : ContentPageExtended
    {
        /// <summary>
        /// Width and height of the play button image.
        /// </summary>
        private const int PlayButtonHeight = 80;
        /// <summary>
        /// Base spacing for the panel layout, used in integer fractions: 40 * 3 / 2 = 60, 40 / 4 =
        /// 10, 40 * 3 / 4 = 30 and 40 / 2 = 20.
        /// </summary>
        private const int MarginDefault = 40;
        /// <summary>
        /// Timing inputs in milliseconds for the cerf threshold table: the reveal starts after 4000
        /// ms and steps every 50 ms, holds 2500 ms, hides in 90 ms steps, then pauses 1000 ms
        /// before restarting.
        /// </summary>
        private const int AnimationCerfWaitInitial = 4000;
        private const int AnimationCerfSpeedToVisible = 50;
        private const int AnimationCerfHideWait = 2500;
        private const int AnimationCerfSpeedToHidden = 90;
        private const int AnimationCerfRestart = 1000;
        /// <summary>
        /// Scan cycle timing: first frame after 100 ms, then one frame every 500 ms, with no extra
        /// pause before restarting.
        /// </summary>
        private const int AnimationScanWaitInitial = 100;
        private const int AnimationScanSpeed = 500;
        private const int AnimationScanRestart = 0;
        /// <summary>
        /// Bird intro timing: first frame after 600 ms, then one frame every 50 ms.
        /// </summary>
        private const int AnimationBirdWaitInitial = 600;
        private const int AnimationBirdSpeed = 50;
        private const int AnimationBirdTalkOpenWait = 300;
        private const int AnimationBirdTalkCloseWait = 300;
        /// <summary>
        /// Length in milliseconds of the panel's slide up and slide down.
        /// </summary>
        private const int AnimationSpeedPanel = 500;
        /// <summary>
        /// Scale for the scan and beacon-button image sizes; for example 138 * 0.6 = 82.8 wide.
        /// </summary>
        private const double ImageRatio = 0.6;

        /// <summary>
        /// Static, so it is evaluated once, when the class is first used. When the current content
        /// has no beacon feature, it selects tap buttons instead of beacon ranging. Later changes
        /// to that content do not update it.
        /// </summary>
        private static bool manualMode = LogicState.CurrentDataContent.BeaconFeature == BeaconFeature.None;

        #region Properties binding

        /// <summary>
        /// Bindable so that labels bound through BindingContext = this refresh on change;
        /// CurrentTime and Duration hold seconds.
        /// </summary>
        public static readonly BindableProperty CurrentTimeProperty = BindableProperty.Create("CurrentTime",
            typeof(double),
            typeof(MainPageExpocs),
            0d,
            BindingMode.OneWay,
            null,
            null);

        public static readonly BindableProperty DurationProperty = BindableProperty.Create("Duration",
            typeof(double),
            typeof(MainPageExpocs),
            0d,
            BindingMode.OneWay,
            null,
            null);

        /// <summary>
        /// Fraction of the audio already played, written by the CurrentTime setter.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create("Progress",
            typeof(double),
            typeof(MainPageExpocs),
            0d,
            BindingMode.OneWay,
            null,
            null);

        public double CurrentTime
        {
            get { return (double) GetValue(CurrentTimeProperty); }

            // Writing CurrentTime also recomputes Progress from the current Duration, so Duration
            // must be set first for a correct ratio; 30 s of 120 s gives 0.25. With Duration 0 the
            // division yields NaN for 0 and infinity for anything else.
            set
            {
                SetValue(CurrentTimeProperty, value);
                SetValue(ProgressProperty, value / Duration);
            }
        }

        public double Duration
        {
            get { return (double) GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public double Progress
        {
            // NaN, as from 0 / 0 before a duration is known, reads back as the default 0; infinity
            // is returned unchanged.
            get
            {
                var currentValue = (double) GetValue(ProgressProperty);
                var defaultValue = (double) ProgressProperty.DefaultValue;

                return !double.IsNaN(currentValue) ? currentValue : defaultValue;
            }

            set { SetValue(ProgressProperty, value); }
        }

        #endregion

        #region Fields

        private readonly Color _whiteColor = new Color(1, 1, 1);
        private readonly Color _lightGrayColor = new Color(0.8, 0.8, 0.8);
        private DesignStylePage _currentDesignStylePage;
        /// <summary>
        /// Frame views for the three image sequences. The constructor and PrepareContentPanel fill
        /// the slots, and each timer step toggles IsVisible on neighbouring slots instead of
        /// swapping image sources.
        /// </summary>
        private readonly CachedImage[] _cerfImages = new CachedImage[13];
        private readonly CachedImage[] _scanImages = new CachedImage[4];
        private readonly CachedImage[] _birdImages = new CachedImage[18];
        
        /// <summary>
        /// Audio child of the page shown in the open panel. It is compared by reference when a
        /// download finishes, so a download for a previously opened page is ignored.
        /// </summary>
        private DataContentPageElement _audioElement;
        /// <summary>
        /// Children of the first filtered page: one beacon button each, and the set searched by tag
        /// when the panel opens.
        /// </summary>
        private DataContentPageElement[] _expositionPages;
        /// <summary>
        /// Current step of each state machine. TimerCallback advances them step by step; events and
        /// the panel methods jump them directly.
        /// </summary>
        private AnimationMainStep _currentAnimationMainStep = AnimationMainStep.Step1Scanning;
        private AnimationCerfStep _currentAnimationCerfStep = AnimationCerfStep.Step1CerfInitial;

        /// <summary>
        /// Per-step thresholds in milliseconds, measured from the matching _startAnimation stamp;
        /// filled once in the constructor.
        /// </summary>
        private readonly IDictionary<AnimationMainStep, AnimationPoint> _animationMainItems =
            new Dictionary<AnimationMainStep, AnimationPoint>();

        private readonly IDictionary<AnimationCerfStep, AnimationPoint> _animationCerfItems =
            new Dictionary<AnimationCerfStep, AnimationPoint>();

        private readonly IDictionary<AnimationScanStep, AnimationPoint> _animationScanItems =
            new Dictionary<AnimationScanStep, AnimationPoint>();

        private readonly IDictionary<AnimationBirdStep, AnimationPoint> _animationBirdItems =
            new Dictionary<AnimationBirdStep, AnimationPoint>();

        /// <summary>
        /// Nearest beacon from the last accepted ranging event. Its Minor builds the tag that opens
        /// the panel, and ClosePanel saves and then clears it.
        /// </summary>
        private BeaconContent _activeBeacon;
        /// <summary>
        /// Start stamps taken from DateTime.Now. Each machine's elapsed time is now minus its
        /// stamp, so resetting a stamp restarts that machine's clock.
        /// </summary>
        private DateTime _startAnimationMain;
        private DateTime _startAnimationCerf;
        private DateTime _startAnimationScan;
        private DateTime _startAnimationBird;
        
        /// <summary>
        /// The panel grid built in PrepareContentPanel; it starts collapsed and slides up over the
        /// animation.
        /// </summary>
        private View _contentPanel;
        private StackLayoutDefault _loadingSoundPanel;
        private Grid _grid;
        private LabelViewDefault _title;
        private LabelViewDefault _subTitle;
        private LabelViewDefault _duration;
        private LabelViewDefault _description;
        private LabelViewDefault _soundTitle;
        private LabelViewDefault _soundTiming;
        private CachedImage _playButton;
        private Canvas2D _canvas;
        /// <summary>
        /// Relative heights, from 0 to 1, of the 28 bars that form a fixed waveform. Each bar spans
        /// that fraction of the canvas height, centred on the canvas's middle.
        /// </summary>
        private readonly IList<float> _waveBars = new List<float>
        {
            .3f, .5f, .8f, .3f, .4f, .3f, .5f, .9f, .25f, .35f, .4f, .5f, .4f, .1f, .12f, .45f, .5f, .35f, .3f, .2f,
            .4f, .4f, .6f, .7f, .9f, .4f, .35f, .2f
        };

        /// <summary>
        /// Views hidden and shown as a group by DisplayPanelElements; the canvas and play button
        /// are left out and handled there separately.
        /// </summary>
        private readonly IList<View> _panelElements = new List<View>();
        /// <summary>
        /// Extra frame views: the scan image shown once a beacon is detected, and the bird's
        /// talking and silent poses used during playback.
        /// </summary>
        private CachedImage _scanImageDetected;
        private CachedImage _birdImageTalk;
        private CachedImage _birdImageSilent;
        private AnimationScanStep _currentAnimationScanStep;
        private AnimationBirdStep _currentAnimationBirdStep;

        /// <summary>
        /// Guards OnAppearing so the timer is started only once.
        /// </summary>
        private bool _firstAppearing = true;
        /// <summary>
        /// _animationInProgress and _panelOpen gate beacon events and taps. _soundDownloaded and
        /// _contentDisplayed must both be true before CheckAndPlaySound starts playback.
        /// </summary>
        private bool _animationInProgress;
        private bool _panelOpen;
        private bool _soundDownloaded;
        private bool _contentDisplayed;
        /// <summary>
        /// Last allocated page size, used to skip redraws when OnSizeAllocated repeats the same
        /// size.
        /// </summary>
        private double _currentWidth;
        private double _currentHeight;
        /// <summary>
        /// Index of the next wave bar to recolour during playback.
        /// </summary>
        private int _waveBarAnimationCurrentIndex;
        private IAudioHook _audioHook;
        /// <summary>
        /// File-name part of the audio path, used to build the local path that is played.
        /// </summary>
        private string _audioFileName;

        #endregion

        /// <summary>
        /// Builds every view and timing table up front; nothing animates until OnAppearing starts
        /// the timer.
        /// </summary>
        public MainPageExpocs() : base(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            _currentDesignStylePage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            UiHelper.ChangeStatusBarBackgroundColor(
                DesignStyleHelper.ConvertFromHex(_currentDesignStylePage.Bar.StatusBarColor));

            // Needs at least one filtered page; that page's children are the exposition pages.
            _expositionPages = LogicState.CurrentDataContent.FilteredPages[0].Element.Childs;

            // Resets the shared hook's state and subscribes. The handler only records the beacon
            // and switches steps; the timer does the rest.
            var beaconHook = DependencyService.Get<IBeaconHook>().GetSharedInstance;
            beaconHook.ResetState();
            beaconHook.DidRangeNewActiveBeacons += DidRangeNewActiveBeacons;

            // The main machine has one timed step: the panel opens 2000 ms after a beacon is
            // found.
            _animationMainItems.Add(AnimationMainStep.Step2ScanFound,
                new AnimationPoint {ElapsedTime = 2000});

            // Cerf thresholds are cumulative: Step1 is 4000, Step2 is 4050, and Step13 is 4000 +
            // 12 * 50 = 4600 ms. Step1 sits at index 0, so ElementAt(i - 2) reads the entry for
            // step i - 1.
            _animationCerfItems.Add(AnimationCerfStep.Step1CerfInitial,
                new AnimationPoint {ElapsedTime = AnimationCerfWaitInitial});
            for (var i = (int) AnimationCerfStep.Step2Cerf; i <= (int) AnimationCerfStep.Step13Cerf; i++)
            {
                _animationCerfItems.Add((AnimationCerfStep) i,
                    new AnimationPoint
                    {
                        ElapsedTime = _animationCerfItems.ElementAt(i - 2).Value.ElapsedTime +
                                      AnimationCerfSpeedToVisible
                    });
            }

            // Hold before hiding: 4600 + 2500 = 7100 ms. Steps 15 to 26 then add 90 each, reaching
            // 7100 + 12 * 90 = 8180 ms.
            _animationCerfItems.Add(AnimationCerfStep.Step14CerfHideWait,
                new AnimationPoint
                {
                    ElapsedTime = _animationCerfItems.ElementAt(_animationCerfItems.Count - 1).Value.ElapsedTime +
                                  AnimationCerfHideWait
                });
            for (var i = (int) AnimationCerfStep.Step15CerfHide;
                i <= (int) AnimationCerfStep.Step26CerfHide;
                i++)
            {
                _animationCerfItems.Add((AnimationCerfStep) i,
                    new AnimationPoint
                    {
                        ElapsedTime = _animationCerfItems.ElementAt(i - 2).Value.ElapsedTime +
                                      AnimationCerfSpeedToHidden
                    });
            }

            // Restart point at 8180 + 1000 = 9180 ms; TimerCallback resets the cerf clock there.
            _animationCerfItems.Add(AnimationCerfStep.Step27CerfRestart,
                new AnimationPoint
                {
                    ElapsedTime = _animationCerfItems.ElementAt(_animationCerfItems.Count - 1).Value.ElapsedTime +
                                  AnimationCerfRestart
                });

            // Scan thresholds are 100, 600, 1100 and 1600 ms. The restart adds 0, so it also sits
            // at 1600 and fires on the tick after frame 4 appears.
            _animationScanItems.Add(AnimationScanStep.Step1ScanInitial,
                new AnimationPoint {ElapsedTime = AnimationScanWaitInitial});
            for (var i = (int) AnimationScanStep.Step2Scan; i <= (int) AnimationScanStep.Step4Scan; i++)
            {
                _animationScanItems.Add((AnimationScanStep) i,
                    new AnimationPoint
                    {
                        ElapsedTime = _animationScanItems.ElementAt(i - 2).Value.ElapsedTime +
                                      AnimationScanSpeed
                    });
            }

            _animationScanItems.Add(AnimationScanStep.Step5ScanRestart,
                new AnimationPoint
                {
                    ElapsedTime = _animationScanItems.ElementAt(_animationScanItems.Count - 1).Value.ElapsedTime +
                                  AnimationScanRestart
                });

            // Bird intro thresholds: 600 ms, then 50 ms per frame, with Step18 at 600 + 17 * 50 =
            // 1450 ms.
            _animationBirdItems.Add(AnimationBirdStep.Step1BirdInitial,
                new AnimationPoint {ElapsedTime = AnimationBirdWaitInitial});
            for (var i = (int) AnimationBirdStep.Step2Bird; i <= (int) AnimationBirdStep.Step18Bird; i++)
            {
                _animationBirdItems.Add((AnimationBirdStep) i,
                    new AnimationPoint
                    {
                        ElapsedTime = _animationBirdItems.ElementAt(i - 2).Value.ElapsedTime +
                                      AnimationBirdSpeed
                    });
            }

            // Talk thresholds count from a fresh clock set when the intro ends: 200, 400, 1400,
            // 1500, 1600, 1700, 1800, 2300, 2800, 3300, 3800, 4800, 4900, 5000 and 5500 ms for
            // Step33, after which the talk loop starts again.
            _animationBirdItems.Add(AnimationBirdStep.Step19BirdTalk1,
                new AnimationPoint {ElapsedTime = 200});
            _animationBirdItems.Add(AnimationBirdStep.Step20BirdTalk2,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step19BirdTalk1].ElapsedTime + 200
                });
            _animationBirdItems.Add(AnimationBirdStep.Step21BirdTalk3,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step20BirdTalk2].ElapsedTime + 1000
                });
            _animationBirdItems.Add(AnimationBirdStep.Step22BirdTalk4,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step21BirdTalk3].ElapsedTime + 100
                });
            _animationBirdItems.Add(AnimationBirdStep.Step23BirdTalk5,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step22BirdTalk4].ElapsedTime + 100
                });
            _animationBirdItems.Add(AnimationBirdStep.Step24BirdTalk6,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step23BirdTalk5].ElapsedTime + 100
                });
            _animationBirdItems.Add(AnimationBirdStep.Step25BirdTalk7,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step24BirdTalk6].ElapsedTime + 100
                });
            _animationBirdItems.Add(AnimationBirdStep.Step26BirdTalk8,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step25BirdTalk7].ElapsedTime + 500
                });
            _animationBirdItems.Add(AnimationBirdStep.Step27BirdTalk9,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step26BirdTalk8].ElapsedTime + 500
                });
            _animationBirdItems.Add(AnimationBirdStep.Step28BirdTalk10,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step27BirdTalk9].ElapsedTime + 500
                });
            _animationBirdItems.Add(AnimationBirdStep.Step29BirdTalk11,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step28BirdTalk10].ElapsedTime + 500
                });
            _animationBirdItems.Add(AnimationBirdStep.Step30BirdTalk12,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step29BirdTalk11].ElapsedTime + 1000
                });
            _animationBirdItems.Add(AnimationBirdStep.Step31BirdTalk13,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step30BirdTalk12].ElapsedTime + 100
                });
            _animationBirdItems.Add(AnimationBirdStep.Step32BirdTalk14,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step31BirdTalk13].ElapsedTime + 100
                });
            _animationBirdItems.Add(AnimationBirdStep.Step33BirdTalk15,
                new AnimationPoint
                {
                    ElapsedTime = _animationBirdItems[AnimationBirdStep.Step32BirdTalk14].ElapsedTime + 500
                });

            // A single star cell. Every child is stacked in cell 0,0, so later children draw over
            // earlier ones, and the content panel, added last, covers the rest.
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Star)});
            grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});

            // Only cerf frame 1 starts visible. The loop fills the 13 array slots, each a separate
            // view in the same cell.
            grid.Children.Add(CreateCerfImage(1), 0, 0);
            for (var i = 1; i <= _cerfImages.Length; i++)
            {
                _cerfImages[i - 1] = CreateCerfImage(i);
                grid.Children.Add(_cerfImages[i - 1], 0, 0);
            }

            // Scan frames 1 to 4 fill the array; scan5 becomes the detected image.
            for (var i = 1; i <= _scanImages.Length; i++)
            {
                _scanImages[i - 1] = CreateScanImage(i);
                grid.Children.Add(_scanImages[i - 1], 0, 0);
            }

            _scanImageDetected = CreateScanImage(_scanImages.Length + 1);
            grid.Children.Add(_scanImageDetected, 0, 0);

            // In manual mode, numbered buttons at the bottom take the place of beacon ranging.
            if (manualMode)
            {
                var beaconButtons = BuildBeaconButtons();
                grid.Children.Add(beaconButtons, 0, 0);
            }
            else
            {
                for (var i = 1; i <= _scanImages.Length; i++)
                {
                    grid.Children.Add(_scanImages[i - 1], 0, 0);
                }
            }

            // PrepareContentPanel also sets _grid, the labels, the play button, the canvas and the
            // bird frames used later.
            _contentPanel = PrepareContentPanel();
            grid.Children.Add(_contentPanel, 0, 0);

            Content = grid;
            // Lets the duration and timing labels bind to this page's Duration and CurrentTime.
            BindingContext = this;
        }

        /// <summary>
        /// Uses the picture name anim_cerf_N for all three platform slots; only N = 1 starts
        /// visible.
        /// </summary>
        private CachedImage CreateCerfImage(int index)
        {
            return new CachedImage
            {
                Source = PlatformHelper.Picture($"anim_cerf_{index}", $"anim_cerf_{index}", $"anim_cerf_{index}", null),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Margin = 0,
                IsVisible = index == 1,
                CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
            };
        }

        /// <summary>
        /// Bottom-centred scan frame of 82.8 by 174.6 with a bottom margin of 50; only index 1
        /// starts visible.
        /// </summary>
        private CachedImage CreateScanImage(int index)
        {
            return new CachedImage
            {
                Source = PlatformHelper.Picture($"scan{index}", $"scan{index}", $"scan{index}", null),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 0, 50),
                WidthRequest = 138 * ImageRatio,
                HeightRequest = 291 * ImageRatio,
                IsVisible = index == 1,
                CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
            };
        }

        /// <summary>
        /// Grid of numbered buttons, three per row. Seven pages give 7 / 3 + 1 = 3 rows and 3
        /// columns, with page i at column i % 3, row i / 3. Six pages also give 3 rows, the last
        /// one empty. With no pages no button is added, so the modulo by 0 columns never runs.
        /// </summary>
        private View BuildBeaconButtons()
        {
            var rowNumber = _expositionPages.Length / 3 + 1;
            var columnNumber = _expositionPages.Length < 3 ? _expositionPages.Length : 3;

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 50)
            };

            for (var i = 0; i < rowNumber; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
            }

            for (var i = 0; i < columnNumber; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)});
            }

            for (var i = 0; i < _expositionPages.Length; i++)
            {
                // Copies the loop variable so each tap closure keeps its own page index.
                var pageIndex = i;
                var image = new CachedImage
                {
                    Source = PlatformHelper.Picture("scan1", "scan1", "scan1", null),
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 148 * ImageRatio,
                    HeightRequest = 149 * ImageRatio,
                    CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
                };

                image.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // Same gate as beacon ranging: a tap is ignored while the panel is open or
                        // another event is being handled.
                        if (_animationInProgress || _panelOpen)
                        {
                            return;
                        }

                        try
                        {
                            _animationInProgress = true;
                            if (!_panelOpen)
                            {
                                // Opens the panel directly, skipping the 2000 ms scan-found delay.
                                // The tag is the page's single tag containing "beacon";
                                // SingleOrDefault returns null when none does and throws when
                                // several do.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    OpenAndDisplayPanel(_expositionPages[pageIndex].Tags
                                        .SingleOrDefault(t => t.Contains("beacon")));
                                });
                            }
                        }
                        finally
                        {
                            _animationInProgress = false;
                        }
                    }),
                    NumberOfTapsRequired = 1
                });

                // The label under each button shows the 1-based page number.
                grid.Children.Add(new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        image,
                        new LabelViewDefault(_currentDesignStylePage)
                        {
                            Label =
                            {
                                HorizontalTextAlignment = TextAlignment.Center,
                                TextColor = Color.White,
                                Text = $"{pageIndex + 1}"
                            }
                        }
                    }
                }, i % columnNumber, i / columnNumber);
            }

            return grid;
        }

        /// <summary>
        /// Handles ranging events. It only records the nearest beacon and switches steps; the timer
        /// opens the panel 2000 ms later.
        /// </summary>
        private void DidRangeNewActiveBeacons(object sender, BeaconEventArgs e)
        {
            if (_animationInProgress || _panelOpen)
            {
                return;
            }

            // The flag is cleared in finally once the state change is queued, not after the queued
            // action runs on the main thread.
            try
            {
                _animationInProgress = true;
                if (e.Beacons.Count > 0)
                {
                    // The beacon with the lowest Accuracy counts as nearest; on ties, OrderBy
                    // keeps the original order.
                    var nearestBeacon = e.Beacons.OrderBy(b => b.Accuracy).First();
                    if (!_panelOpen)
                    {
                        // The state changes run on the main thread, where TimerCallback reads
                        // them.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _activeBeacon = nearestBeacon;
                            // Freezes the cerf on frame 1, shows the detected scan image and
                            // starts the 2000 ms main clock.
                            _currentAnimationCerfStep = AnimationCerfStep.Step28Inactive;
                            _currentAnimationScanStep = AnimationScanStep.Step6Detected;
                            _currentAnimationMainStep = AnimationMainStep.Step2ScanFound;
                            _startAnimationMain = DateTime.Now;
                        });
                    }
                }
            }
            finally
            {
                _animationInProgress = false;
            }
        }

        /// <summary>
        /// Fills the panel for the page whose tags hold beaconTag exactly and slides it up. It
        /// returns without changing anything when no page matches. Being async void, callers do not
        /// wait for the slide to finish.
        /// </summary>
        private async void OpenAndDisplayPanel(string beaconTag)
        {
            var expoPage =
                _expositionPages.FirstOrDefault(e => e.Tags != null && e.Tags.Any(t => t == beaconTag));
            if (expoPage == null)
            {
                return;
            }

            // Set before any await, so events and taps that arrive during the slide are ignored.
            _panelOpen = true;

            _title.Label.Text = expoPage.Title;
            _subTitle.Label.Text = expoPage.Subtitle;
            // The page needs at least two children: the first supplies the description and the
            // second the sound title.
            _description.Label.Text = expoPage.Childs[0].Content;
            _soundTitle.Label.Text = expoPage.Childs[1].Content;
            // Target panel height: the device height, scaled and offset per platform through
            // UiHelper.DeviceOnPlatform.
            var deviceHeight = UiHelper.DeviceHeight * UiHelper.DeviceOnPlatform<float>(1f, UiHelper.Density, 1f) -
                               UiHelper.DeviceOnPlatform<int>(20, 0, 0);
            var panelWidth = _contentPanel.Bounds.Size.Width;

            // The content stays hidden until the bird intro finishes in TimerCallback.
            DisplayPanelElements(false);

            _soundDownloaded = false;
            _contentDisplayed = false;
            // Hides bird frames 2 to 18; frame 1 is shown again by the intro's first step.
            for (var i = 1; i < _birdImages.Length; i++)
            {
                _birdImages[i].IsVisible = false;
            }

            _birdImageTalk.IsVisible = false;
            _birdImageSilent.IsVisible = false;
            // First child of type Audio. A page without one opens with no download, and its play
            // button stays hidden.
            _audioElement = expoPage.Childs.Where(c => c.Type == (int) ElementType.Audio).FirstOrDefault();
            if (_audioElement != null)
            {
                var mediaDownloader = new MediaDownloader(null);
                // Captures the element so that a download finishing after another page was opened
                // does not build playback for this one.
                var requestedAudio = _audioElement;
                mediaDownloader.OnFileDownloaded += (sender, args) =>
                {
                    if (requestedAudio == _audioElement)
                    {
                        BuildLayoutAfterSoundDownload();
                    }
                };
                mediaDownloader.DownloadAudioFile(
                    _audioElement.Audio,
                    System.IO.Path.Combine("medias", "audios"));
            }

            // Stops the scan, keeps the cerf on frame 1, marks the panel open and restarts the
            // bird intro clock.
            _currentAnimationScanStep = AnimationScanStep.Step0NoScan;
            _currentAnimationMainStep = AnimationMainStep.Step3PanelOpen;
            _currentAnimationCerfStep = AnimationCerfStep.Step28Inactive;
            _currentAnimationBirdStep = AnimationBirdStep.Step1BirdInitial;
            _startAnimationBird = DateTime.Now;

            // Slides to the top, at y 0 with the computed height, over 500 ms; HeightRequest is
            // set afterwards so the layout keeps that height.
            var bound = new Rectangle(_contentPanel.Bounds.X, 0, panelWidth, deviceHeight);
            await _contentPanel.LayoutTo(bound, AnimationSpeedPanel, Easing.Linear);

            _contentPanel.HeightRequest = deviceHeight;
        }

        /// <summary>
        /// Stops the audio, hides the panel and slides it down, then restarts scanning. Both the
        /// close button and the end of playback call it.
        /// </summary>
        private async void ClosePanel()
        {
            _audioHook?.Stop();
            _contentDisplayed = false;
            DisplayPanelElements(false);

            _currentAnimationBirdStep = AnimationBirdStep.Step0Inactive;
            for (var i = 0; i < _birdImages.Length; i++)
            {
                _birdImages[i].IsVisible = false;
            }

            _birdImageTalk.IsVisible = false;
            _birdImageSilent.IsVisible = false;

            // No platform offset here: the panel moves to y equal to the device height with height
            // 0, off the bottom of the screen.
            var deviceHeight = UiHelper.DeviceHeight * UiHelper.DeviceOnPlatform<float>(1f, UiHelper.Density, 1f);
            var panelWidth = _contentPanel.Bounds.Size.Width;

            var bound = new Rectangle(_contentPanel.Bounds.X, deviceHeight, panelWidth, 0);
            await _contentPanel.LayoutTo(bound, AnimationSpeedPanel, Easing.Linear);
            _contentPanel.HeightRequest = 0;

            // Cleared only after the slide ends, so events stay blocked while it runs.
            _panelOpen = false;
            _currentAnimationMainStep = AnimationMainStep.Step1Scanning;
            // Both modes restart the cerf; only beacon mode also restarts the scan frames.
            if (manualMode)
            {
                _currentAnimationCerfStep = AnimationCerfStep.Step1CerfInitial;
                _startAnimationCerf = DateTime.Now;
            }
            else
            {
                _currentAnimationCerfStep = AnimationCerfStep.Step1CerfInitial;
                _startAnimationCerf = DateTime.Now;
                _currentAnimationScanStep = AnimationScanStep.Step1ScanInitial;
                _startAnimationScan = DateTime.Now;
            }

            // Stores the beacon just shown, stamped with UTC time, as the only entry in
            // Settings.ActiveBeacons.
            if (_activeBeacon != null)
            {
                _activeBeacon.LastStateUpdate = DateTime.UtcNow;
                Settings.ActiveBeacons = new Collection<BeaconContent> {_activeBeacon};
                _activeBeacon = null;
            }
        }

        private TapGestureRecognizer PlayButtonTapGesture()
        {
            return new TapGestureRecognizer
            {
                Command = new Command(PlayPauseSound),
                NumberOfTapsRequired = 1
            };
        }

        private TapGestureRecognizer CloseButtonTapGesture()
        {
            return new TapGestureRecognizer
            {
                Command = new Command(ClosePanel),
                NumberOfTapsRequired = 1
            };
        }
        
        /// <summary>
        /// Toggles playback. Pausing shows the play icon and the silent bird pose. Playing shows
        /// the pause icon, restarts the talk loop and plays the downloaded local file.
        /// </summary>
        private void PlayPauseSound()
        {
            if (_audioHook.IsPlaying)
            {
                _playButton.Source = PlatformHelper.Picture("play", "play", "play", null);
                _audioHook.Pause();

                _currentAnimationBirdStep = AnimationBirdStep.Step34BirdSilent;
            }
            else
            {
                _playButton.Source = PlatformHelper.Picture("pause", "pause", "pause", null);
                _startAnimationBird = DateTime.Now;
                _currentAnimationBirdStep = AnimationBirdStep.Step19BirdTalk1;
                // Plays the downloaded file name under medias/audios in the local base folder.
                _audioHook.PlayAsync(
                        DependencyService.Get<IFileSystemHook>().LocalBaseFolder(System.IO.Path.Combine("medias",
                            "audios",
                            _audioFileName)), null, false)
                    .ContinueWith(mediaTask =>
                    {
                        // The task has completed when the continuation runs, so Result does not
                        // wait. The main-thread block sets Duration before CurrentTime so Progress
                        // uses the real length, then starts the wave timer.
                        var item = mediaTask.Result;
                        UiHelper.BeginInvokeOnMainThreadSafe(() =>
                        {
                            Duration = item.Duration.TotalSeconds;
                            CurrentTime = _audioHook.CurrentTime;
                            Device.StartTimer(TimeSpan.FromMilliseconds(1000), SoundWaveTimerCallback);
                            // Swaps the download spinner for the wave canvas.
                            _loadingSoundPanel.IsVisible = false;
                            _canvas.IsVisible = true;
                        });
                    });

                // Polls once a second while audio plays; returning false stops this timer, so a
                // pause ends it and the next play starts a new one.
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    if (!_audioHook.IsPlaying)
                    {
                        return false;
                    }

                    CurrentTime = _audioHook.CurrentTime;
                    Duration = _audioHook.CurrentItem.Duration.TotalSeconds;
                    return true;
                });
            }
        }

        /// <summary>
        /// Builds the slide-up panel as a grid with eight rows: 0 meta line, 1 title, 2 subtitle, 3
        /// sound title, 4 description (the only star row), 5 play button, 6 spinner and canvas
        /// sharing one cell, 7 time label.
        /// </summary>
        private View PrepareContentPanel()
        {
            var maskImageContent = new CachedImage
            {
                Source = PlatformHelper.Picture("mask", "mask", "mask", null),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 0, 10, 0),
                CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan
            };

            _grid = new Grid
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            _grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
            _grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
            _grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
            _grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
            _grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
            _grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Star)});
            _grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
            _grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
            _grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
            // Starts collapsed at height 0; OpenAndDisplayPanel gives it a height.
            _grid.HeightRequest = 0;

            // The mask spans all eight rows as the panel background.
            _grid.Children.Add(maskImageContent, 0, 1, 0, 8);

            var clockImage = new CachedImage
            {
                HeightRequest = 15,
                WidthRequest = 15,
                BackgroundColor = Color.Transparent,
                Source = PlatformHelper.Picture("clock", "clock", "clock", null),
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0, 0, 0, 0),
                CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
            };

            _duration = new LabelViewDefault(_currentDesignStylePage)
            {
                Label =
                {
                    TextColor = Color.Aqua,
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(MarginDefault / 4, 0, 0, 0)
                }
            };
            // Shows Duration in whole minutes, rounded up.
            _duration.Label.SetBinding(Label.TextProperty, nameof(Duration), converter: new DurationConverter());

            var closeImage = new CachedImage
            {
                HeightRequest = 25,
                WidthRequest = 25,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                Source = PlatformHelper.Picture("close", "close", "close", null),
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0, 0, 0, 0),
                CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
            };
            closeImage.GestureRecognizers.Add(CloseButtonTapGesture());

            var metaInfoStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = 0,
                Padding = new Thickness(MarginDefault, MarginDefault / 4, MarginDefault, 0),
                Children =
                {
                    clockImage,
                    _duration,
                    closeImage
                }
            };

            // Each element added to _panelElements is shown and hidden by DisplayPanelElements.
            _panelElements.Add(metaInfoStackLayout);
            _grid.Children.Add(metaInfoStackLayout, 0, 0);

            _panelElements.Add((_title = new LabelViewDefault(_currentDesignStylePage)
            {
                Label =
                {
                    TextColor = _whiteColor,
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0, MarginDefault * 3 / 2, 0, 0)
                }
            }));
            _grid.Children.Add(_title, 0, 1);

            _panelElements.Add((_subTitle = new LabelViewDefault(_currentDesignStylePage)
            {
                Label =
                {
                    TextColor = _lightGrayColor,
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, MarginDefault / 4, 0, 0)
                }
            }));
            _grid.Children.Add(_subTitle, 0, 2);

            _panelElements.Add((_soundTitle = new LabelViewDefault(_currentDesignStylePage)
            {
                Label =
                {
                    TextColor = _lightGrayColor,
                    FontSize = 18,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, MarginDefault * 3 / 4, 0, 0)
                }
            }));
            _soundTitle.Effects.Add(new UnderlineEffect());
            _grid.Children.Add(_soundTitle, 0, 3);

            _panelElements.Add((_description = new LabelViewDefault(_currentDesignStylePage)
            {
                Label =
                {
                    TextColor = _lightGrayColor,
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(MarginDefault, MarginDefault * 3 / 4, MarginDefault, 0)
                }
            }));
            _grid.Children.Add(_description, 0, 4);

            _playButton = new CachedImage
            {
                HeightRequest = PlayButtonHeight,
                WidthRequest = PlayButtonHeight,
                BackgroundColor = Color.Transparent,
                Source = PlatformHelper.Picture("play", "play", "play", null),
                IsVisible = false,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0, 0, 0, MarginDefault / 2),
                CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
            };
            // Stays hidden until CheckAndPlaySound sees both the finished download and the
            // displayed content.
            _playButton.GestureRecognizers.Add(PlayButtonTapGesture());
            _grid.Children.Add(_playButton, 0, 5);

            _loadingSoundPanel = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                Margin = new Thickness(0, 30, 0, 0),
                Children =
                {
                    new ActivityIndicator
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        IsRunning = true
                    },
                    new LabelViewDefault(_currentDesignStylePage)
                    {
                        Label =
                        {
                            Text = GlobalResources.AudioFileDownloadInProgress,
                            VerticalOptions = LayoutOptions.Center,
                            TextColor = _lightGrayColor
                        }
                    }
                }
            };
            _grid.Children.Add(_loadingSoundPanel, 0, 6);
            // Because it is in _panelElements, the spinner appears with the rest of the content
            // and stays until playback starts.
            _panelElements.Add(_loadingSoundPanel);

            // 150 by 50 canvas for the wave bars, shown once playback starts.
            _canvas = new Canvas2D
            {
                WidthRequest = 150,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Margin = 0,
                BackgroundColor = Color.Transparent,
                IsVisible = false
            };
            _grid.Children.Add(_canvas, 0, 6);

            _panelElements.Add((_soundTiming = new LabelViewDefault(_currentDesignStylePage)
            {
                Label =
                {
                    TextColor = _lightGrayColor,
                    FontSize = 18,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, MarginDefault / 2, 0, MarginDefault / 2)
                }
            }));

            // TimeConverter formats CurrentTime; the label updates whenever the poll timer writes
            // it.
            _soundTiming.Label.SetBinding(Label.TextProperty, nameof(CurrentTime), converter: new TimeConverter());
            _grid.Children.Add(_soundTiming, 0, 7);

            // Bird frames span all rows and are added last, so they draw over the panel contents;
            // images 19 and 20 are the talking and silent poses.
            for (var i = 1; i <= _birdImages.Length; i++)
            {
                _birdImages[i - 1] = CreateBirdImage(i);
                _grid.Children.Add(_birdImages[i - 1], 0, 1, 0, 8);
            }

            _birdImageTalk = CreateBirdImage(_birdImages.Length + 1);
            _birdImageSilent = CreateBirdImage(_birdImages.Length + 2);
            _grid.Children.Add(_birdImageTalk, 0, 1, 0, 8);
            _grid.Children.Add(_birdImageSilent, 0, 1, 0, 8);

            return _grid;
        }

        /// <summary>
        /// Bottom-left image named anim_oiseau_N, 150 by 300; only N = 1 starts visible.
        /// </summary>
        private CachedImage CreateBirdImage(int index)
        {
            return new CachedImage
            {
                Source = PlatformHelper.Picture($"anim_oiseau_{index}", $"anim_oiseau_{index}", $"anim_oiseau_{index}",
                    null),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = 150,
                HeightRequest = 300,
                IsVisible = index == 1,
                CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
            };
        }

        /// <summary>
        /// Showing the group does not reveal the canvas or the play button; those appear through
        /// CheckAndPlaySound and the play continuation.
        /// </summary>
        private void DisplayPanelElements(bool visible)
        {
            foreach (var e in _panelElements)
            {
                e.IsVisible = visible;
            }

            if (!visible)
            {
                _canvas.IsVisible = false;
                _playButton.IsVisible = false;
            }
        }

        /// <summary>
        /// The timer is started once and its callback returns true, so it keeps ticking for the
        /// page's whole lifetime, including later appearances.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearing)
            {
                _firstAppearing = false;
                _currentAnimationMainStep = AnimationMainStep.Step1Scanning;
                _currentAnimationCerfStep = AnimationCerfStep.Step1CerfInitial;
                // In manual mode the scan frames stay hidden.
                _currentAnimationScanStep = manualMode ? AnimationScanStep.Step0NoScan : AnimationScanStep.Step1ScanInitial;

                _startAnimationMain = DateTime.Now;
                _startAnimationCerf = DateTime.Now;
                _startAnimationScan = DateTime.Now;

                Device.StartTimer(TimeSpan.FromMilliseconds(50), TimerCallback);
            }
        }

        /// <summary>
        /// Redraws the grey waveform only when the width or height changes by more than 0.1.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (width > 0 && height > 0)
            {
                if (Math.Abs(_currentWidth - width) > 0.1 || Math.Abs(_currentHeight - height) > 0.1)
                {
                    _currentWidth = width;
                    _currentHeight = height;
                    DrawWaveBars();
                }
            }
        }

        /// <summary>
        /// Clears the canvas and draws every bar in light grey at x = k * 150 / 29, for k from 1 to
        /// 28. The first bar, 0.3, spans 0.3 * 50 / 2 = 7.5 on each side of 25, so from 17.5 to
        /// 32.5.
        /// </summary>
        private void DrawWaveBars()
        {
            _canvas.Clear(null);
            var wide = _canvas.WidthRequest / (_waveBars.Count + 1);
            foreach (var waveBar in _waveBars)
            {
                _canvas.CurrentLineColor = _lightGrayColor;
                var scale = (float) (waveBar * _canvas.HeightRequest / 2);
                _canvas.DrawLine(new VectorEventArgs((float) wide, (float) (_canvas.HeightRequest / 2) - scale,
                    (float) wide, (float) (_canvas.HeightRequest / 2) + scale));
                wide += _canvas.WidthRequest / (_waveBars.Count + 1);
            }
        }

        #region Animation

        /// <summary>
        /// Runs every 50 ms on the main thread. Each region reads its machine's elapsed time; once
        /// a threshold passes, it toggles frames and moves to the next step. Returning true keeps
        /// the timer running.
        /// </summary>
        private bool TimerCallback()
        {
            var date = DateTime.Now;

            #region Main panel

            var mainElapsedTime = (date - _startAnimationMain).TotalMilliseconds;

            // Only the scan-found step is timed here. After 2000 ms the panel opens with the tag
            // "beacon." followed by the beacon's Minor. The step is changed first so the next tick
            // does not open the panel again.
            if (_currentAnimationMainStep == AnimationMainStep.Step2ScanFound)
            {
                if (mainElapsedTime > _animationMainItems[_currentAnimationMainStep].ElapsedTime)
                {
                    _currentAnimationMainStep = AnimationMainStep.Step3PanelOpen;
                    OpenAndDisplayPanel($"beacon.{_activeBeacon.Minor}");
                }
            }

            #endregion

            #region Cerf panel

            var cerfElapsedTime = (date - _startAnimationCerf).TotalMilliseconds;
            // While inactive, frame 1 is pinned on every tick until ClosePanel restarts the cerf.
            if (_currentAnimationCerfStep == AnimationCerfStep.Step28Inactive)
            {
                _cerfImages[0].IsVisible = true;
                for (var i = 1; i < _cerfImages.Length; i++)
                {
                    _cerfImages[i].IsVisible = false;
                }
            }
            else if (_currentAnimationCerfStep == AnimationCerfStep.Step1CerfInitial)
            {
                // After 4000 ms frame 1 shows and frame 2 hides, which starts the reveal.
                if (cerfElapsedTime > _animationCerfItems[_currentAnimationCerfStep].ElapsedTime)
                {
                    _cerfImages[0].IsVisible = true;
                    _cerfImages[1].IsVisible = false;
                    _currentAnimationCerfStep++;
                }
            }
            else if (_currentAnimationCerfStep > AnimationCerfStep.Step1CerfInitial &&
                     _currentAnimationCerfStep < AnimationCerfStep.Step14CerfHideWait)
            {
                // Step s hides slot s - 2 and shows slot s - 1: step 2 swaps slot 0 for 1, and
                // step 13 swaps slot 11 for 12.
                if (cerfElapsedTime > _animationCerfItems[_currentAnimationCerfStep].ElapsedTime)
                {
                    _cerfImages[(int) _currentAnimationCerfStep - 2].IsVisible = false;
                    _cerfImages[(int) _currentAnimationCerfStep - 1].IsVisible = true;
                    _currentAnimationCerfStep++;
                }
            }
            else if (_currentAnimationCerfStep == AnimationCerfStep.Step14CerfHideWait)
            {
                // Holds the last frame until 7100 ms.
                if (cerfElapsedTime > _animationCerfItems[_currentAnimationCerfStep].ElapsedTime)
                {
                    _currentAnimationCerfStep++;
                }
            }
            else if (_currentAnimationCerfStep > AnimationCerfStep.Step14CerfHideWait &&
                     _currentAnimationCerfStep < AnimationCerfStep.Step27CerfRestart)
            {
                // Runs the frames backward: step s hides slot 13 - (s - 14) and shows the slot
                // before it. Step 15 swaps slot 12 for 11, and step 26 swaps slot 1 for 0.
                if (cerfElapsedTime > _animationCerfItems[_currentAnimationCerfStep].ElapsedTime)
                {
                    _cerfImages[_cerfImages.Length - ((int) _currentAnimationCerfStep - 14)].IsVisible = false;
                    _cerfImages[_cerfImages.Length - ((int) _currentAnimationCerfStep - 14) - 1].IsVisible = true;
                    _currentAnimationCerfStep++;
                }
            }
            else if (_currentAnimationCerfStep == AnimationCerfStep.Step27CerfRestart)
            {
                // At 9180 ms the cerf clock restarts from Step1.
                if (cerfElapsedTime > _animationCerfItems[_currentAnimationCerfStep].ElapsedTime)
                {
                    _currentAnimationCerfStep = AnimationCerfStep.Step1CerfInitial;
                    _startAnimationCerf = DateTime.Now;
                }
            }

            #endregion

            #region Scan panel

            var scanElapsedTime = (date - _startAnimationScan).TotalMilliseconds;
            // With no scan, all scan frames and the detected image are hidden on every tick.
            if (_currentAnimationScanStep == AnimationScanStep.Step0NoScan)
            {
                for (var i = 0; i < _scanImages.Length; i++)
                {
                    _scanImages[i].IsVisible = false;
                }

                _scanImageDetected.IsVisible = false;
            }
            else if (_currentAnimationScanStep == AnimationScanStep.Step6Detected)
            {
                // Detected: slots 1 to 3 are hidden and the detected image is shown; slot 0 keeps
                // its current visibility.
                for (var i = 1; i < _scanImages.Length; i++)
                {
                    _scanImages[i].IsVisible = false;
                }

                _scanImageDetected.IsVisible = true;
            }
            else if (_currentAnimationScanStep == AnimationScanStep.Step1ScanInitial)
            {
                // After 100 ms slot 0 shows; slot 3 is hidden here because the previous cycle
                // ended on it.
                if (scanElapsedTime > _animationScanItems[_currentAnimationScanStep].ElapsedTime)
                {
                    _scanImageDetected.IsVisible = false;
                    _scanImages[0].IsVisible = true;
                    _scanImages[3].IsVisible = false;
                    _currentAnimationScanStep++;
                }
            }
            else if (_currentAnimationScanStep > AnimationScanStep.Step1ScanInitial &&
                     _currentAnimationScanStep < AnimationScanStep.Step5ScanRestart)
            {
                // Step s swaps slot s - 2 for s - 1: step 2 shows frame 2, and step 4 shows frame
                // 4.
                if (scanElapsedTime > _animationScanItems[_currentAnimationScanStep].ElapsedTime)
                {
                    _scanImages[(int) _currentAnimationScanStep - 2].IsVisible = false;
                    _scanImages[(int) _currentAnimationScanStep - 1].IsVisible = true;
                    _currentAnimationScanStep++;
                }
            }
            else if (_currentAnimationScanStep == AnimationScanStep.Step5ScanRestart)
            {
                // At 1600 ms the scan clock restarts; slot 3 stays visible until the next Step1
                // fires at 100 ms.
                if (scanElapsedTime > _animationScanItems[_currentAnimationScanStep].ElapsedTime)
                {
                    _currentAnimationScanStep = AnimationScanStep.Step1ScanInitial;
                    _startAnimationScan = DateTime.Now;
                }
            }

            #endregion

            #region Bird panel

            var birdElapsedTime = (date - _startAnimationBird).TotalMilliseconds;
            // While inactive, every bird image is hidden on each tick.
            if (_currentAnimationBirdStep == AnimationBirdStep.Step0Inactive)
            {
                for (var i = 0; i < _birdImages.Length; i++)
                {
                    _birdImages[i].IsVisible = false;
                }

                _birdImageTalk.IsVisible = false;
                _birdImageSilent.IsVisible = false;
            }
            else if (_currentAnimationBirdStep == AnimationBirdStep.Step34BirdSilent)
            {
                // The silent pose is shown while frames 2 to 18 and the talking pose are hidden;
                // frame 1 is left as it is.
                for (var i = 1; i < _birdImages.Length; i++)
                {
                    _birdImages[i].IsVisible = false;
                }

                _birdImageSilent.IsVisible = true;
                _birdImageTalk.IsVisible = false;
            }
            else if (_currentAnimationBirdStep == AnimationBirdStep.Step1BirdInitial)
            {
                // After 600 ms bird frame 1 replaces the detected scan image.
                if (birdElapsedTime > _animationBirdItems[_currentAnimationBirdStep].ElapsedTime)
                {
                    _scanImageDetected.IsVisible = false;
                    _birdImageTalk.IsVisible = false;
                    _birdImageSilent.IsVisible = false;
                    _birdImages[0].IsVisible = true;
                    _currentAnimationBirdStep++;
                }
            }
            else if (_currentAnimationBirdStep > AnimationBirdStep.Step1BirdInitial &&
                     _currentAnimationBirdStep < AnimationBirdStep.Step19BirdTalk1)
            {
                // Step s swaps slot s - 2 for s - 1, ending at step 18 on frame 18.
                if (birdElapsedTime > _animationBirdItems[_currentAnimationBirdStep].ElapsedTime)
                {
                    _birdImages[(int) _currentAnimationBirdStep - 2].IsVisible = false;
                    _birdImages[(int) _currentAnimationBirdStep - 1].IsVisible = true;
                    _currentAnimationBirdStep++;
                    // Intro done: the content is shown, playback is attempted, and the bird clock
                    // is reset for the talk thresholds.
                    if (_currentAnimationBirdStep == AnimationBirdStep.Step19BirdTalk1)
                    {
                        DisplayPanelElements(true);
                        _contentDisplayed = true;
                        CheckAndPlaySound();
                        _startAnimationBird = DateTime.Now;
                    }
                }
            }
            else if (_currentAnimationBirdStep >= AnimationBirdStep.Step19BirdTalk1 &&
                     _currentAnimationBirdStep < AnimationBirdStep.Step33BirdTalk15)
            {
                // Each threshold advances the talk step. Odd steps show the talking pose and even
                // steps the silent one, so 19 talks and 20 is silent.
                if (birdElapsedTime > _animationBirdItems[_currentAnimationBirdStep].ElapsedTime)
                {
                    _currentAnimationBirdStep++;
                    _birdImageSilent.IsVisible = (int) _currentAnimationBirdStep % 2 == 0;
                    _birdImageTalk.IsVisible = (int) _currentAnimationBirdStep % 2 == 1;
                }
            }
            else if (_currentAnimationBirdStep == AnimationBirdStep.Step33BirdTalk15)
            {
                // At 5500 ms the loop returns to step 19, which is odd and so talking, and
                // restarts the clock.
                if (birdElapsedTime > _animationBirdItems[_currentAnimationBirdStep].ElapsedTime)
                {
                    _currentAnimationBirdStep = AnimationBirdStep.Step19BirdTalk1;
                    _startAnimationBird = DateTime.Now;
                    _birdImageSilent.IsVisible = (int) _currentAnimationBirdStep % 2 == 0;
                    _birdImageTalk.IsVisible = (int) _currentAnimationBirdStep % 2 == 1;
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Recolours in aqua the bars up to the played fraction. At 30 of 120 s, ceil(0.25 * 28) =
        /// 7, so bars 0 to 6 not yet drawn are recoloured. Indexes past 27 are skipped when
        /// CurrentTime exceeds Duration.
        /// </summary>
        private bool SoundWaveTimerCallback()
        {
            var upTo = (int) Math.Ceiling(CurrentTime / Duration * _waveBars.Count);
            for (var i = _waveBarAnimationCurrentIndex; i < upTo; i++)
            {
                if (i < _waveBars.Count)
                {
                    var wide = (i + 1) * _canvas.WidthRequest / (_waveBars.Count + 1);
                    var waveBar = _waveBars[i];
                    _canvas.CurrentLineColor = Color.Aqua;
                    var scale = (float) (waveBar * _canvas.HeightRequest / 2);
                    _canvas.DrawLine(new VectorEventArgs((float) wide, (float) (_canvas.HeightRequest / 2) - scale,
                        (float) wide, (float) (_canvas.HeightRequest / 2) + scale));
                }
            }

            // Keeps the timer alive only while the panel is open and audio is playing; after a
            // pause, the next play continuation starts a new one.
            _waveBarAnimationCurrentIndex = upTo;
            return _currentAnimationMainStep == AnimationMainStep.Step3PanelOpen && _audioHook.IsPlaying;
        }

        /// <summary>
        /// Runs when the audio download finishes. It gets the audio service, keeps the file name,
        /// resets the times, subscribes the end handler, marks the download done and tries to start
        /// playback.
        /// </summary>
        private void BuildLayoutAfterSoundDownload()
        {
            _audioHook = DependencyService.Get<IAudioHook>();
            // Without an audio service, the download is never marked done, so the play button
            // stays hidden.
            if (_audioHook == null)
            {
                return;
            }

            _audioFileName = _audioElement.Audio;
            // Keeps only the part after the last '/', so "a/b/c.mp3" gives "c.mp3"; names without
            // '/' are used as they are.
            if (!string.IsNullOrEmpty(_audioFileName) && _audioFileName.Contains("/"))
            {
                _audioFileName = _audioFileName.Substring(_audioFileName.LastIndexOf("/", StringComparison.Ordinal) + 1);
            }

            // Setting CurrentTime first computes 0 / Duration for Progress; Progress and Duration
            // are then set to 0 explicitly.
            CurrentTime = 0;
            Progress = 0;
            Duration = 0;

            // When playback ends, the icon and progress reset and the panel closes.
            _audioHook.AudioItemFinished += (o, e) =>
            {
                _playButton.Source = PlatformHelper.Picture("play", "play", "play", null);
                CurrentTime = 0;
                Progress = 0;
                _currentAnimationBirdStep = AnimationBirdStep.Step34BirdSilent;
                ClosePanel();
            };
            _soundDownloaded = true;
            CheckAndPlaySound();
        }

        /// <summary>
        /// Called both when the download finishes and when the bird intro ends; only the call that
        /// finds both flags set starts playback.
        /// </summary>
        private void CheckAndPlaySound()
        {
            if (_soundDownloaded && _contentDisplayed)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Resets the wave progress and redraws grey bars, then shows the button and
                    // starts playback through PlayPauseSound.
                    _waveBarAnimationCurrentIndex = 0;
                    DrawWaveBars();
                    _playButton.IsVisible = true;
                    PlayPauseSound();
                });
            }
        }

        #endregion

        /// <summary>
        /// Main flow: scanning, beacon found (the only timed step), then panel open.
        /// </summary>
        private enum AnimationMainStep
        {
            WaitUserAction = 0,
            Step1Scanning,
            Step2ScanFound,
            Step3PanelOpen
        }

        /// <summary>
        /// Starts at 1 so step values line up with frame numbers in TimerCallback's slot
        /// arithmetic. Step28Inactive lies past the restart, so no range check includes it.
        /// </summary>
        private enum AnimationCerfStep
        {
            Step1CerfInitial = 1,
            Step2Cerf,
            Step3Cerf,
            Step4Cerf,
            Step5Cerf,
            Step6Cerf,
            Step7Cerf,
            Step8Cerf,
            Step9Cerf,
            Step10Cerf,
            Step11Cerf,
            Step12Cerf,
            Step13Cerf,
            Step14CerfHideWait,
            Step15CerfHide,
            Step16CerfHide,
            Step17CerfHide,
            Step18CerfHide,
            Step19CerfHide,
            Step20CerfHide,
            Step21CerfHide,
            Step22CerfHide,
            Step23CerfHide,
            Step24CerfHide,
            Step25CerfHide,
            Step26CerfHide,
            Step27CerfRestart,
            Step28Inactive
        }

        /// <summary>
        /// Step0NoScan and Step6Detected lie outside the Step1 to Step5 cycle, so the range checks
        /// never advance them.
        /// </summary>
        private enum AnimationScanStep
        {
            Step0NoScan = 0,
            Step1ScanInitial,
            Step2Scan,
            Step3Scan,
            Step4Scan,
            Step5ScanRestart,
            Step6Detected
        }

        /// <summary>
        /// Steps 2 to 18 are intro frames and 19 to 33 the talk loop, whose parity picks the pose;
        /// 0 and 34 are fixed states outside both ranges.
        /// </summary>
        private enum AnimationBirdStep
        {
            Step0Inactive = 0,
            Step1BirdInitial,
            Step2Bird,
            Step3Bird,
            Step4Bird,
            Step5Bird,
            Step6Bird,
            Step7Bird,
            Step8Bird,
            Step9Bird,
            Step10Bird,
            Step11Bird,
            Step12Bird,
            Step13Bird,
            Step14Bird,
            Step15Bird,
            Step16Bird,
            Step17Bird,
            Step18Bird,
            Step19BirdTalk1,
            Step20BirdTalk2,
            Step21BirdTalk3,
            Step22BirdTalk4,
            Step23BirdTalk5,
            Step24BirdTalk6,
            Step25BirdTalk7,
            Step26BirdTalk8,
            Step27BirdTalk9,
            Step28BirdTalk10,
            Step29BirdTalk11,
            Step30BirdTalk12,
            Step31BirdTalk13,
            Step32BirdTalk14,
            Step33BirdTalk15,
            Step34BirdSilent
        }

        /// <summary>
        /// Threshold in milliseconds, counted from the owning machine's start stamp.
        /// </summary>
        private class AnimationPoint
        {
            public double ElapsedTime { get; set; }
        }

        /// <summary>
        /// Formats seconds as whole minutes, rounded up: 125 gives ceil(2.08) = 3, so "3 min", and
        /// 0 gives "0 min". It converts one way only.
        /// </summary>
        private class DurationConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Math.Ceiling((double) value / 60) + " min";
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }
    }
}
