/*
 * Shows one year of work time for the signed-in account as a three-by-four grid of month tiles,
 * with previous/next year buttons above and a bottom panel that expands upward to show
 * additional-time and holiday figures. The constructor builds every control once, then
 * UpdateContent queues a WorkTimeListByYear request through pageBase. CallResultOk stores the
 * reply in response and selectedYear and copies its texts into the prebuilt labels on the main
 * thread. The year buttons, the employee context picker and the return from a child page all start
 * the same request with a different year or context. Tapping a month stores the year and month in
 * the ObvaDexManager singleton and then pushes the week list page.
 */
using System;
using System.Linq;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using MobileApp.Ui.ViewElement;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System.Globalization;
using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application;


namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// Implements IApiCallerDone so queued API calls report back here. Call results are filled in
    /// by CallResultOk and CallInvalidResult, and TaskDone forwards completion to pageBase.
    /// </summary>
    public class YearObvaDex : ContentPageExtended, IApiCallerDone
    {
        #region options

        /// <summary>
        /// Collapsed height of the bottom panel. It also sets the absolute height of the page
        /// grid's last row and of the panel's own first row, and it is the end value of the closing
        /// animation.
        /// </summary>
        const int BottomPanelSmallHeight = 60;
        /// <summary>
        /// Expanded height of the bottom panel. The opening animation runs up to this value, and
        /// its callback marks the panel open once the animated height reaches it.
        /// </summary>
        const int BottomPanelOpenHeight = 350;

        #endregion options

        #region controls

        PageBase pageBase;
        DataContentPageElement contentElement;
        /// <summary>
        /// Static, so it is shared by every instance and overwritten by each constructor.
        /// BuildLayout and BuildDetailLabel read it while they build controls.
        /// </summary>
        static DesignStylePage currentDesignStyle;

        /// <summary>
        /// Background of the tile whose month equals the device's current calendar month. The tile
        /// gets this colour whichever year is displayed.
        /// </summary>
        Color selectionColor;
        /// <summary>
        /// Starts from ObvaDexManager.SelectedYearIndex and is replaced by the Year of each
        /// accepted response when that Year is non-null. It is written back to the manager when a
        /// month is tapped.
        /// </summary>
        int selectedYear;
        /// <summary>
        /// Last response that passed CheckIfNoWarningAndError, and null until the first one
        /// arrives. The year buttons stay hidden until CallResultOk makes them visible after
        /// assigning this field, so their handlers read a non-null value.
        /// </summary>
        WorkTimeListByYearResponse response;

        /// <summary>
        /// The four arrays are indexed 0 to 11. Index k belongs to calendar month k + 1 and to
        /// WorkTimeItems[k] of the response.
        /// </summary>
        readonly ContentView[] monthButtons = new ContentView[12];
        readonly LabelViewDefault[] monthLabels = new LabelViewDefault[12];
        readonly LabelViewDefault[] effectiveLabels = new LabelViewDefault[12];
        readonly LabelViewDefault[] additionalLabels = new LabelViewDefault[12];

        ButtonViewDefault previousYearButton;
        ButtonViewDefault nextYearButton;
        LabelViewDefault currentYear;

        Grid bottomPanel;
        Image openCloseButton;
        /// <summary>
        /// bottomPanelIsOpen records the panel's resting state. bottomPanelOpening stays true while
        /// an animation runs, so taps during the animation are ignored.
        /// </summary>
        bool bottomPanelIsOpen;
        bool bottomPanelOpening;
        LabelViewDefault bottomSummaryAdditionalTime;
        LabelViewDefault bottomSummaryHoliday;

        Image imageSummaryAdditionalTime;
        Image imageSummaryHoliday;

        Image imageDetailAdditionalTime;
        LabelViewDefault bottomDetailAdditionalTimeLastStateLabel;
        LabelViewDefault bottomDetailAdditionalTimeLastStateValue;
        LabelViewDefault bottomDetailAdditionalTimeUsedLabel;
        LabelViewDefault bottomDetailAdditionalTimeUsedValue;
        LabelViewDefault bottomDetailAdditionalTimeBalanceLabel;
        LabelViewDefault bottomDetailAdditionalTimeBalanceValue;

        Image imageDetailHoliday;
        LabelViewDefault bottomDetailHolidayLastStateLabel;
        LabelViewDefault bottomDetailHolidayLastStateValue;
        LabelViewDefault bottomDetailHolidayUsedLabel;
        LabelViewDefault bottomDetailHolidayUsedValue;
        LabelViewDefault bottomDetailHolidayBalanceLabel;
        LabelViewDefault bottomDetailHolidayBalanceValue;

        /// <summary>
        /// Owns the employee context picker. It is created with the two callbacks below, and it is
        /// cleaned up and set to null when the page is destroyed.
        /// </summary>
        EmployeeContextObvaDex employeeContextObvaDex;
        /// <summary>
        /// Created once in BuildLayout. The same view instance becomes the content of every context
        /// popup and is passed to CleanUp.
        /// </summary>
        View contextPickerView;

        /// <summary>
        /// True while the context popup is on screen. The back button and both picker callbacks
        /// clear it as they pop the popup.
        /// </summary>
        bool popupDisplayed;
        bool firstAppearing = true;
        #endregion controls
        /// <summary>
        /// Throws ArgumentNullException when contentElement is null. Otherwise it reads the
        /// remembered year, builds the layout and queues the first data request.
        /// </summary>
        public YearObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }

            // Reopening the page starts on the year last stored in ObvaDexManager; a month tap
            // stores that year.
            selectedYear = ObvaDexManager.Instance().SelectedYearIndex;

            this.contentElement = contentElement;
            this.IsModal = isModal;

            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            currentDesignStyle = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            // Must exist before BuildLayout runs, because BuildLayout calls ContextPickerView on
            // it. Its two callbacks close the popup, and the changed callback also reloads the
            // data.
            employeeContextObvaDex = new EmployeeContextObvaDex(currentDesignStyle, EmployeeContextChanged,
                                                                           EmployeeContextCancelled);

            this.selectionColor = ObvaDexManager.SelectionColor;

            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);

            // currentDesignStyle and employeeContextObvaDex must be set before this line.
            // BuildLayout must run before UpdateContent, because the reply is written into the
            // controls it creates.
            Content = pageBase.PreparePanel(BuildLayout(), false);
            // Queues the request for selectedYear. The request is built inside a main-thread
            // action, so it uses the context employee that is current when that action runs.
            UpdateContent();

            pageBase.OnAppearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if(firstAppearing)
            {
                firstAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Called when a pushed child page, such as the week list, is popped. The request is sent
        /// again so the grid reflects the current year and employee context.
        /// </summary>
        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();
            // page is activated, so we can query API
            this.UpdateContent();
        }

        /// <summary>
        /// Passes the picker the view it built so it can clean up. The field is then set to null so
        /// a second call skips the cleanup.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();
            if (employeeContextObvaDex != null)
            {
                employeeContextObvaDex.CleanUp(contextPickerView);
                employeeContextObvaDex = null;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// While the context popup is shown, the back button closes the popup instead of leaving
        /// the page. Returning true consumes the press; otherwise the base class decides.
        /// </summary>
        protected override bool BackButtonPressedHook(bool defaultResult)
        {
            if (popupDisplayed)
            {
                popupDisplayed = false;
                // The pop runs on the main thread, and the flag is cleared first so a second back
                // press falls through to the base handling.
                Device.BeginInvokeOnMainThread(async () => await NavigationState.NavigationPage.Navigation.PopPopupAsync(true));
                return true;
            }

            return base.BackButtonPressedHook(defaultResult);
        }
        public override bool BackButtonPressed( bool defaultResult)
        {
            return base.BackButtonPressed(defaultResult);
        }
        #region Build Layout
        /// <summary>
        /// Builds a three-column page grid. Row 0 is sized automatically for the year header, rows
        /// 1 to 4 share the height equally for the month tiles, and row 5 is fixed at the collapsed
        /// panel height. The bottom panel spans every row and is anchored to the bottom, so raising
        /// its HeightRequest makes it cover the tiles from below. The method only creates controls;
        /// their texts come from CallResultOk.
        /// </summary>
        View BuildLayout()
        {
            Color colorText = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Button.TextColor);
            Color colorGreyBackground = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Button.BackgroundColor);
            Grid grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = currentDesignStyle.PaddingPlatform,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(BottomPanelSmallHeight, GridUnitType.Absolute) },
                }
            };

            // month buttons
            for (int i = 0; i < 12; i++)
            {
                // A copy made inside each iteration, so every tap closure keeps its own 1-based
                // month rather than the final value of i.
                int monthIndex = i + 1;

                // The tile is a plain ContentView that carries the colour and the tap recognizer.
                // Its labels sit in a separate container placed in the same cell.
                monthButtons[i] = new ContentView
                {
                    Margin = new Thickness(3, 3, 3, 3),
                    BackgroundColor = (DateTime.Now.Month == (i + 1) ? selectionColor : colorGreyBackground),
                };
                monthButtons[i].GestureRecognizers.Add(DefaultTapGesture(monthIndex));

                // Fills the grid row by row. For example, i = 7 (month 8) gives column 7 % 3 = 1
                // and row 1 + 7 / 3 = 3, the middle tile of the third month row.
                int column = i % 3;
                int row = 1 + i / 3;

                // Input-transparent so a tap on the text reaches the tile's gesture recognizer
                // below.
                var containerMonth = new StackLayoutDefault
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    InputTransparent = true
                };

                // # month
                monthLabels[i] = new LabelViewDefault(currentDesignStyle)
                {
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    InputTransparent = true,
                    Label = { HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, TextColor = colorText, FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)), BackgroundColor = Color.Transparent, InputTransparent = true }
                };
                // Stacked in this order: month name, total time, then additional time in a smaller
                // font.
                containerMonth.Children.Add(monthLabels[i]);

                // # hours
                effectiveLabels[i] = new LabelViewDefault(currentDesignStyle)
                {
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    InputTransparent = true,
                    Label = { HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, TextColor = colorText, FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)), BackgroundColor = Color.Transparent, InputTransparent = true }
                };
                containerMonth.Children.Add(effectiveLabels[i]);

                // # additionnal time
                additionalLabels[i] = new LabelViewDefault(currentDesignStyle)
                {
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    Label = { HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, TextColor = colorText, FontSize = DesignStyleHelper.TextSizePlatform("Small", typeof(Label)), BackgroundColor = Color.Transparent, InputTransparent = true }
                };
                containerMonth.Children.Add(additionalLabels[i]);

                // The tile is added before its label container, so the container draws on top in
                // the same cell.
                grid.Children.Add(monthButtons[i], column, column + 1, row, row + 1);
                grid.Children.Add(containerMonth, column, column + 1, row, row + 1);

            }

            // previous year button
            previousYearButton = new ButtonViewDefault(currentDesignStyle) {Margin = new Thickness(1), Padding = 0, Button ={ Text = string.Empty, TextColor = colorGreyBackground, FontSize = 16 } };

            previousYearButton.Button.BackgroundColor = colorText;
            previousYearButton.Button.HorizontalOptions = LayoutOptions.Start;
            previousYearButton.Button.VerticalOptions = LayoutOptions.Start;
            previousYearButton.Button.HeightRequest = 30;
            previousYearButton.Button.Margin = 0;
            previousYearButton.Button.Padding = 0;
            previousYearButton.VerticalOptions = LayoutOptions.Center;
            previousYearButton.HorizontalOptions = LayoutOptions.Start;
            previousYearButton.IsVisible = false;
            previousYearButton.Button.Clicked += async (sender, e) =>
            {
                // CheckDoubleTap returning false drops the tap, so repeated taps do not queue
                // duplicate requests.
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }

                // Requests response.PreviousYear, or the current year again when the response
                // gives none. selectedYear is not changed here; it follows the Year of the reply.
                var request = new WorkTimeListByYearRequest { EmployeeUser = Settings.Account.Email, Year = response.PreviousYear ?? selectedYear, ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee };
                var caller = new CallerWaiting(CallKind.ObvaDexWorkTimeListByYear, UiHelper.LanguageForApiCall, false, request);

                pageBase.ShowWaiting();
                await pageBase.EnqueueCaller(caller);
            };

            // The previous button, the next button and the year label all span row 0. Their Start,
            // End and Center options keep them apart.
            grid.Children.Add(previousYearButton, 0, 3, 0, 1);

            // next year button
            nextYearButton = new ButtonViewDefault(currentDesignStyle) { Margin = new Thickness(1), Padding = 0, Button ={ Text = string.Empty, TextColor = colorGreyBackground, FontSize = 16 } };

            nextYearButton.Button.BackgroundColor = colorText;
            nextYearButton.Button.HorizontalOptions = LayoutOptions.Start;
            nextYearButton.Button.VerticalOptions = LayoutOptions.Start;
            nextYearButton.Button.HeightRequest = 30;
            nextYearButton.Button.Margin = 0;
            nextYearButton.Button.Padding = 0;
            nextYearButton.VerticalOptions = LayoutOptions.Center;
            nextYearButton.HorizontalOptions = LayoutOptions.End;
            nextYearButton.IsVisible = false;
            // Same flow as the previous-year handler, but it uses NextYear.
            nextYearButton.Button.Clicked += async (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }

                // Falls back to selectedYear when the response has no NextYear.
                var request = new WorkTimeListByYearRequest { EmployeeUser = Settings.Account.Email, Year = response.NextYear ?? selectedYear, ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee };
                var caller = new CallerWaiting(CallKind.ObvaDexWorkTimeListByYear, UiHelper.LanguageForApiCall, false, request);

                pageBase.ShowWaiting();
                await pageBase.EnqueueCaller(caller);
            };

            grid.Children.Add(nextYearButton, 0, 3, 0, 1);

            // current year
            currentYear = new LabelViewDefault(currentDesignStyle)
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Shows the stored year until the first reply overwrites the text. InvariantCulture
            // keeps the year as plain digits.
            currentYear.Label.Text = selectedYear.ToString(CultureInfo.InvariantCulture);
            currentYear.Label.FontSize = 24;
            grid.Children.Add(currentYear, 0, 3, 0, 1);

            // bottom panel
            bottomPanel = new Grid { HeightRequest = BottomPanelSmallHeight, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End, BackgroundColor = Color.White,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(BottomPanelSmallHeight, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };


            // Holds the two summaries, each made of an icon followed by its text, in row 0 of the
            // panel. This row stays visible while the panel is collapsed.
            var bottomBar = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, Padding = new Thickness(5,0 ) };

            // On iOS the bar gets 15 units of bottom padding in addition to the 5-unit sides.
            if (Device.RuntimePlatform == Device.iOS)
            {
                bottomBar.Padding = new Thickness (5,0,5,15);
            }

            bottomPanel.Children.Add(bottomBar, 0, 0);


            //summary additional time
            imageSummaryAdditionalTime = new Image { WidthRequest = 35, HeightRequest = 35, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, Margin = new Thickness(0, 0, 0, 0), BackgroundColor = Color.White, Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(26), IsVisible = false, Aspect = Aspect.AspectFit
            };
            // Summary icons start hidden. CallResultOk shows each one only when its summary text
            // is non-empty.
            bottomBar.Children.Add(imageSummaryAdditionalTime);

            bottomSummaryAdditionalTime = new LabelViewDefault(currentDesignStyle) { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent, Label = { HorizontalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Center, TextColor = colorGreyBackground, FontSize = 14, BackgroundColor = Color.Transparent, InputTransparent = true } };
            bottomBar.Children.Add(bottomSummaryAdditionalTime);


            // summary holiday
            imageSummaryHoliday = new Image { WidthRequest = 35, HeightRequest = 35, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, Margin = new Thickness(20, 0, 0, 0), BackgroundColor = Color.White, Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(34), IsVisible = false, Aspect = Aspect.AspectFit
            };
            bottomBar.Children.Add(imageSummaryHoliday);

            bottomSummaryHoliday = new LabelViewDefault(currentDesignStyle) { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent, Label = { HorizontalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Center, TextColor = colorGreyBackground, FontSize = 14, BackgroundColor = Color.Transparent, InputTransparent = true } };
            bottomBar.Children.Add(bottomSummaryHoliday);

            // Shown only when at least one summary icon is visible after a reply. It sits in the
            // panel's second, auto-sized column.
            openCloseButton = new Image { WidthRequest = 35, HeightRequest = 35, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start, Margin = new Thickness(0, 5, 5, 0), BackgroundColor = Color.White, Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(35), IsVisible = false, Aspect = Aspect.AspectFit };
            bottomPanel.Children.Add(openCloseButton, 1, 0);
            // Tapping the icon toggles the panel between its two heights with an animation.
            openCloseButton.GestureRecognizers.Add(OpenCloseBottomPanel());

            // Rows 0 to 2 hold the additional-time figures, row 3 is a 5-unit gap, rows 4 to 6
            // hold the holiday figures, and row 7 takes the remaining height. The columns are the
            // icon, then label and value in a 3:2 ratio. For example, 250 units left after the
            // icon gives 150 to the label and 100 to the value.
            var bottomDetailContainer = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = new Color (0.9, 0.9, 0.9), Padding = new Thickness(0,10,0,0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(5, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            // Uses the same picture index as the additional-time summary icon, so the summary and
            // the detail show the same image.
            imageDetailAdditionalTime = new Image { WidthRequest = 35, HeightRequest = 35, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, Margin = new Thickness(5, 0, 0, 0), BackgroundColor = Color.Transparent, Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(26), IsVisible = false, Aspect = Aspect.AspectFit
            };
            bottomDetailContainer.Children.Add(imageDetailAdditionalTime, 0, 0);

            // Each label and value is a fixed-height cell from BuildDetailLabel. Its text comes
            // from the response.
            bottomDetailAdditionalTimeLastStateLabel = BuildDetailLabel(colorGreyBackground);
            bottomDetailContainer.Children.Add(bottomDetailAdditionalTimeLastStateLabel, 1, 0);
            bottomDetailAdditionalTimeLastStateValue = BuildDetailLabel(colorGreyBackground);
            bottomDetailContainer.Children.Add(bottomDetailAdditionalTimeLastStateValue, 2, 0);
            bottomDetailAdditionalTimeUsedLabel = BuildDetailLabel(colorGreyBackground);
            bottomDetailContainer.Children.Add(bottomDetailAdditionalTimeUsedLabel, 1, 1);
            bottomDetailAdditionalTimeUsedValue = BuildDetailLabel(colorGreyBackground);
            bottomDetailContainer.Children.Add(bottomDetailAdditionalTimeUsedValue, 2, 1);
            bottomDetailAdditionalTimeBalanceLabel = BuildDetailLabel(colorGreyBackground);
            // Balance rows use a bold font face to set them apart from the rows above.
            UiHelper.ApplyFontFamily(bottomDetailAdditionalTimeBalanceLabel.Label, "muli_bold.ttf");
            bottomDetailContainer.Children.Add(bottomDetailAdditionalTimeBalanceLabel, 1, 2);
            bottomDetailAdditionalTimeBalanceValue = BuildDetailLabel(colorGreyBackground);
            UiHelper.ApplyFontFamily(bottomDetailAdditionalTimeBalanceValue.Label, "muli_bold.ttf");
            bottomDetailContainer.Children.Add(bottomDetailAdditionalTimeBalanceValue, 2, 2);

            imageDetailHoliday = new Image { WidthRequest = 35, HeightRequest = 35, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, Margin = new Thickness(5, 0, 0, 0), BackgroundColor = Color.Transparent, Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(34), IsVisible = false, Aspect = Aspect.AspectFit
            };
            // The holiday block starts at row 4, after the 5-unit spacer row.
            bottomDetailContainer.Children.Add(imageDetailHoliday, 0, 4);


            bottomDetailHolidayLastStateLabel = BuildDetailLabel(colorGreyBackground);
            bottomDetailContainer.Children.Add(bottomDetailHolidayLastStateLabel, 1, 4);
            bottomDetailHolidayLastStateValue = BuildDetailLabel(colorGreyBackground);
            bottomDetailContainer.Children.Add(bottomDetailHolidayLastStateValue, 2, 4);
            bottomDetailHolidayUsedLabel = BuildDetailLabel(colorGreyBackground);
            bottomDetailContainer.Children.Add(bottomDetailHolidayUsedLabel, 1, 5);
            bottomDetailHolidayUsedValue = BuildDetailLabel(colorGreyBackground);
            bottomDetailContainer.Children.Add(bottomDetailHolidayUsedValue, 2, 5);
            bottomDetailHolidayBalanceLabel = BuildDetailLabel(colorGreyBackground);
            UiHelper.ApplyFontFamily(bottomDetailHolidayBalanceLabel.Label, "muli_bold.ttf");
            bottomDetailContainer.Children.Add(bottomDetailHolidayBalanceLabel, 1, 6);
            bottomDetailHolidayBalanceValue = BuildDetailLabel(colorGreyBackground);
            UiHelper.ApplyFontFamily(bottomDetailHolidayBalanceValue.Label, "muli_bold.ttf");
            bottomDetailContainer.Children.Add(bottomDetailHolidayBalanceValue, 2, 6);

            // Placed in the panel's second row across both columns. The first row is fixed at the
            // collapsed height, so this content gets only the height added by opening the panel.
            bottomPanel.Children.Add (bottomDetailContainer, 0, 2, 1, 2);
            // Spans all three columns and rows 0 to 5 with VerticalOptions End. Its HeightRequest
            // therefore decides how far up it covers the tiles: 60 when collapsed, up to 350 when
            // open.
            grid.Children.Add(bottomPanel, 0, 3, 0, 6 );



            // build employee context
            contextPickerView = employeeContextObvaDex.ContextPickerView();
            
            return grid;
        }

        /// <summary>
        /// Creates one cell of the detail grid with a fixed height of 30. It reads the static
        /// currentDesignStyle, so it must run after the constructor has set that field.
        /// </summary>
        LabelViewDefault BuildDetailLabel(Color textColor)
        {
            return new LabelViewDefault(currentDesignStyle)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Label = { HorizontalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Center, TextColor = textColor, FontSize = 14, BackgroundColor = Color.Transparent, InputTransparent = true },
                HeightRequest = 30
            };
        }

        #endregion Build Layout

        #region Event management
        /// <summary>
        /// Returns the tap handler for the panel toggle. A tap is ignored while bottomPanelOpening
        /// is true. Otherwise the panel height is animated for 500 ms, with a callback every 32 ms,
        /// between the collapsed and open values. Each callback writes the eased value into
        /// HeightRequest.
        /// </summary>
        TapGestureRecognizer OpenCloseBottomPanel()
        {
            return new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (bottomPanelOpening)
                    {
                        return;
                    }

                    // Set before the animation starts and cleared only inside a callback once the
                    // end height is reached, which blocks a second tap mid-animation.
                    bottomPanelOpening = true;

                    if (!bottomPanelIsOpen)
                    {
                        Action<double> callback = input =>
                        {
                            bottomPanel.HeightRequest = input;

                            // The open flag flips only when the eased value reaches 350. The last
                            // callback of the animation delivers the end value.
                            if (input >= BottomPanelOpenHeight)
                            {
                                bottomPanelIsOpen = true;
                                bottomPanelOpening = false;

                            }
                        };

                        bottomPanel.Animate(name: "anim", callback: callback, easing: Easing.CubicOut, start: BottomPanelSmallHeight, end: BottomPanelOpenHeight, rate: 32u, length: 500u);
                        // Rotation is relative: it turns the arrow 180 degrees here, and the
                        // closing branch turns it back by -180.
                        openCloseButton.RelRotateTo(180, 500);
                    }
                    else
                    {
                        Action<double> callback = input =>
                        {
                            bottomPanel.HeightRequest = input;
                            if (input <= BottomPanelSmallHeight)
                            {
                                bottomPanelIsOpen = false;
                                bottomPanelOpening = false;
                            }
                        };
                        // Runs from 350, the same value as BottomPanelOpenHeight, down to the
                        // collapsed height with a different easing curve than the opening
                        // animation.
                        bottomPanel.Animate(name: "anim", callback: callback, easing: Easing.SinOut, start: 350, end: BottomPanelSmallHeight, rate: 32u, length: 500u);
                        openCloseButton.RelRotateTo(-180, 500);
                        // The open flag is cleared at once. bottomPanelOpening stays true until
                        // the callback reaches 60, so taps are still ignored during the close.
                        bottomPanelIsOpen = false;
                    }
                }),
                NumberOfTapsRequired = 1
            };
        }

        /// <summary>
        /// Returns the tap handler for one month tile. It stores the displayed year, the 1-based
        /// month and a week index of -1 in the ObvaDexManager singleton. It then looks up the page
        /// element tagged "obvadex.week_list" and pushes it sliding in from the right.
        /// </summary>
        TapGestureRecognizer DefaultTapGesture(int monthIndex)
        {
            return new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // CheckDoubleTap returning false drops the tap, which keeps one tile tap from
                    // pushing the page twice.
                    if (!DoubleTapChecker.CheckDoubleTap())
                    {
                        return;
                    }

                    // These values are stored before the push, so they are already in place when
                    // the week list page is created.
                    ObvaDexManager.Instance().SelectedYearIndex = selectedYear;
                    ObvaDexManager.Instance().SelectedMonthIndex = monthIndex;
                    ObvaDexManager.Instance().SelectedWeekIndex = -1;

                    DataContentPageElement weekListElement = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.week_list", false).Element;

                    var pWeekList = PageManager.CreatePageElement( null, PageType.Normal, weekListElement, null, true, false, PageAnimationType.SlideFromRight);
                    await NavigationState.NavigationPage.Navigation.PushAsync(pWeekList);

                })
                , NumberOfTapsRequired = 1
            };
        }


        /// <summary>
        /// Called by the picker when the employee context changes. The popup is closed on the main
        /// thread, and UpdateContent then requests the same year for the now-current context
        /// employee.
        /// </summary>
        void EmployeeContextChanged()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                popupDisplayed = false;
                await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
            });
            UpdateContent();
        }

        /// <summary>
        /// Closes the popup without reloading, so the page keeps the data and context it had.
        /// </summary>
        void EmployeeContextCancelled()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                popupDisplayed = false;
                await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
            });
        }

        /// <summary>
        /// On iOS the toolbar item is also added when the base class builds the toolbar. On every
        /// platform AddToolbarItems runs again after each accepted year response.
        /// </summary>
        protected override void AddNecessaryToolBarItemCustomHook(Page page, DataContentPageElement dataContentPageElement)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                AddToolbarItems(page as NavigationPage);
            }
        }

        /// <summary>
        /// Shows or removes the "People" toolbar item from the latest response. A null page falls
        /// back to the app's navigation page, and the method returns if there is still none. Before
        /// the first response it changes nothing.
        /// </summary>
        void AddToolbarItems(NavigationPage page = null)
        {
            if (page == null)
            {
                page = NavigationState.NavigationPage;
            }

            if (page == null)
            {
                return;
            }

            bool contextAvailable = false;
            if (response != null)
            {
                // Context picking is offered only when the response lists at least one employee
                // for context.
                contextAvailable = response.EmployeesForContext != null && response.EmployeesForContext.Count > 0;
            }

            if (contextAvailable)
            {
                if (page != null)
                {
                    // Builds the item that opens the context picker. Its icon is chosen per
                    // platform and tinted with the page bar's background colour.
                    ToolbarItem toolbarsad = new ToolbarItem("People", PlatformHelper.PictureName("people", "people", "people_wp",
                    DesignStyleHelper.ConvertFromHex(contentElement.DesignStylePageSafe().Bar.BackgroundColor)),
                    async () =>
                    {
                        // Loads the picker from the response current at tap time, so the list
                        // follows the last reply rather than the one present when the item was
                        // created.
                        employeeContextObvaDex.DefineSource(response.EmployeesForContext);

                        // Wraps the same contextPickerView each time. popupDisplayed is set before
                        // the push so the back button can close it.
                        PopupPage contextPage = new PopupPage { IsAnimationEnabled = false, HasSystemPadding = true, Content = contextPickerView };
                        popupDisplayed = true;
                        await NavigationState.NavigationPage.Navigation.PushPopupAsync(contextPage, false);
                    }, ToolbarItemOrder.Primary, 0);

                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        // On iOS the item goes on the topmost page of the navigation stack, not on
                        // the NavigationPage itself.
                        Page activePage = page.Navigation?.NavigationStack?.LastOrDefault();
                        if (activePage != null)
                        {
                            // An existing "People" item is removed first, so repeated responses
                            // leave only one.
                            MenuSelection.RemoveToolBarItem(activePage, "People");
                            activePage.ToolbarItems.Add(toolbarsad);
                        }
                    }
                    else
                    {
                        MenuSelection.RemoveToolBarItem(page, "People");
                        page.ToolbarItems.Add(toolbarsad);
                    }
                }
            }
            else
            {
                // With a response that offers no context, the item is removed and the context
                // employee is reset to -1. Later requests then go out without a context, and no
                // initials are added to the year.
                if (response != null)
                {
                    MenuSelection.RemoveToolBarItem(page, "People");
                    EmployeeContextObvaDex.EmployeeContextCurrentEmployee = -1;
                }
            }
        }

        /// <summary>
        /// Queues a WorkTimeListByYear request for selectedYear and the current context employee on
        /// the main thread. The waiting indicator shown here is hidden at the end of CallResultOk.
        /// </summary>
        void UpdateContent()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var request = new WorkTimeListByYearRequest { EmployeeUser = Settings.Account.Email, Year = selectedYear, ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee };
                var caller = new CallerWaiting(CallKind.ObvaDexWorkTimeListByYear, UiHelper.LanguageForApiCall, false, request);

                pageBase.ShowWaiting();
                await pageBase.EnqueueCaller(caller);
            });
        }
        #endregion Event management

        #region IApiCallerDone
        /// <summary>
        /// Completion is passed on to pageBase; the null-conditional call skips it when pageBase is
        /// null.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// Throws when callerWaiting is null. Otherwise it shows a general network-error alert on
        /// the main thread.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            Device.BeginInvokeOnMainThread(async () => await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok));
        }

        /// <summary>
        /// Handles two call kinds. A clean global configuration reply triggers the year request. A
        /// clean year reply replaces response and selectedYear and refreshes every control on the
        /// main thread. Replies with errors or warnings leave all state as it was. HideWaiting runs
        /// for every call kind once the branches finish.
        /// </summary>
        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // A global configuration reply carries no year data. When it is clean, the same year
            // request as UpdateContent is queued.
            if (callerWaiting.CallKind == CallKind.ObvaDexGlobalConfiguration)
            {
                GlobalConfigurationResponse globalConfigurationResponse = result as GlobalConfigurationResponse;

                if (globalConfigurationResponse != null)
                {
                    if (this.CheckIfNoWarningAndError(globalConfigurationResponse))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var request = new WorkTimeListByYearRequest { EmployeeUser = Settings.Account.Email, Year = this.selectedYear, ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee };
                            var caller = new CallerWaiting(CallKind.ObvaDexWorkTimeListByYear, UiHelper.LanguageForApiCall, false, request);

                            pageBase.ShowWaiting();
                            await pageBase.EnqueueCaller(caller);
                        });
                    }
                }
            }
            else if (callerWaiting.CallKind == CallKind.ObvaDexWorkTimeListByYear)
            {
                WorkTimeListByYearResponse workTimeListByYearResponse = result as WorkTimeListByYearResponse;
                if (workTimeListByYearResponse != null)
                {
                    if (this.CheckIfNoWarningAndError(workTimeListByYearResponse))
                    {
                        // Both fields are assigned on the calling thread before the UI action is
                        // posted, so the year handlers and AddToolbarItems see the new reply.
                        response = workTimeListByYearResponse;
                        if (workTimeListByYearResponse.Year != null)
                        {
                            selectedYear = workTimeListByYearResponse.Year.Value;
                        }

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The response must contain at least 12 WorkTimeItems. Item k fills
                            // the tile of month k + 1.
                            for (int monthIndex = 0; monthIndex < 12; monthIndex++)
                            {
                                monthLabels[monthIndex].Label.Text = workTimeListByYearResponse.WorkTimeItems[monthIndex].MonthText;
                                effectiveLabels[monthIndex].Label.Text = workTimeListByYearResponse.WorkTimeItems[monthIndex].MonthTotalTimeText;
                                additionalLabels[monthIndex].Label.Text = workTimeListByYearResponse.WorkTimeItems[monthIndex].MonthAdditionalTotalTimeText;
                            }

                            bottomSummaryAdditionalTime.Label.Text = workTimeListByYearResponse.AdditionalTimeShortText;
                            bottomSummaryHoliday.Label.Text = workTimeListByYearResponse.HolidayShortText;

                            // Each summary icon appears only next to non-empty text, and the
                            // toggle button is shown when either icon is visible.
                            imageSummaryHoliday.IsVisible = !string.IsNullOrEmpty(this.bottomSummaryHoliday.Label.Text);
                            imageSummaryAdditionalTime.IsVisible = !string.IsNullOrEmpty(this.bottomSummaryAdditionalTime.Label.Text);

                            openCloseButton.IsVisible = imageSummaryHoliday.IsVisible || imageSummaryAdditionalTime.IsVisible;

                            bottomDetailAdditionalTimeLastStateLabel.Label.Text = workTimeListByYearResponse.AdditionalTimeLastStateLabel;
                            bottomDetailAdditionalTimeLastStateValue.Label.Text = workTimeListByYearResponse.AdditionalTimeLastStateValueText;
                            bottomDetailAdditionalTimeUsedLabel.Label.Text = workTimeListByYearResponse.AdditionalTimeUsedLabel;
                            bottomDetailAdditionalTimeUsedValue.Label.Text = workTimeListByYearResponse.AdditionalTimeUsedValueText;
                            bottomDetailAdditionalTimeBalanceLabel.Label.Text = workTimeListByYearResponse.AdditionalTimeBalanceLabel;
                            bottomDetailAdditionalTimeBalanceValue.Label.Text = workTimeListByYearResponse.AdditionalTimeBalanceValueText;

                            // The detail icon depends only on the three label texts; the value
                            // texts are not checked.
                            imageDetailAdditionalTime.IsVisible = !string.IsNullOrEmpty(bottomDetailAdditionalTimeLastStateLabel.Label.Text) || !string.IsNullOrEmpty(bottomDetailAdditionalTimeUsedLabel.Label.Text) || !string.IsNullOrEmpty(bottomDetailAdditionalTimeBalanceLabel.Label.Text);


                            bottomDetailHolidayLastStateLabel.Label.Text = workTimeListByYearResponse.HolidayLastStateLabel;
                            bottomDetailHolidayLastStateValue.Label.Text = workTimeListByYearResponse.HolidayLastStateValueText;
                            bottomDetailHolidayUsedLabel.Label.Text = workTimeListByYearResponse.HolidayUsedLabel;
                            bottomDetailHolidayUsedValue.Label.Text = workTimeListByYearResponse.HolidayUsedValueText;
                            bottomDetailHolidayBalanceLabel.Label.Text = workTimeListByYearResponse.HolidayBalanceLabel;
                            bottomDetailHolidayBalanceValue.Label.Text = workTimeListByYearResponse.HolidayBalanceValueText;

                            imageDetailHoliday.IsVisible = !string.IsNullOrEmpty(bottomDetailHolidayLastStateLabel.Label.Text) || !string.IsNullOrEmpty(bottomDetailHolidayUsedLabel.Label.Text) || !string.IsNullOrEmpty(bottomDetailHolidayBalanceLabel.Label.Text);

                            // Visibility requires GoPreviousYear to be true. The text changes only
                            // when PreviousYear is non-null, otherwise the old text stays.
                            previousYearButton.IsVisible = workTimeListByYearResponse.GoPreviousYear != null && workTimeListByYearResponse.GoPreviousYear.Value;
                            if (workTimeListByYearResponse.PreviousYear != null)
                            {
                                // backward arrow attached to text
                                previousYearButton.Button.Text = " < " + workTimeListByYearResponse.PreviousYear.Value.ToString(CultureInfo.InvariantCulture);
                            }

                            // The next button follows the same rule, using GoNextYear and
                            // NextYear.
                            nextYearButton.IsVisible = workTimeListByYearResponse.GoNextYear != null && workTimeListByYearResponse.GoNextYear.Value;
                            if (workTimeListByYearResponse.NextYear != null)
                            {
                                // forward arrow attached to text
                                nextYearButton.Button.Text = workTimeListByYearResponse.NextYear.Value.ToString(CultureInfo.InvariantCulture) + " > ";
                            }

                            // Without a Year in the reply, the label shows selectedYear, which
                            // then still holds the previously requested year.
                            if (workTimeListByYearResponse.Year != null)
                            {
                                currentYear.Label.Text = workTimeListByYearResponse.Year.Value.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                currentYear.Label.Text = selectedYear.ToString(CultureInfo.InvariantCulture);
                            }

                            // add employee context info if existing
                            if (EmployeeContextObvaDex.EmployeeContextCurrentEmployee != -1)
                            {
                                // For example, when the context employee is in the list and is not
                                // the user, the header becomes the year followed by " (" plus that
                                // person's initials and ")". When the employee is the user or is
                                // not in the list, the plain year stays.
                                var employ = response.EmployeesForContext?.Where(e => e.Id == EmployeeContextObvaDex.EmployeeContextCurrentEmployee).FirstOrDefault();
                                if (employ != null)
                                {
                                    if (!employ.IsMe)
                                    {
                                        currentYear.Label.Text += " (" + ObvaDexManager.InitialsOfPerson(employ.Label) + ")";
                                    }
                                }
                            }

                            // Runs last, after the new response is stored, so the People item
                            // matches the employees of this reply.
                            this.AddToolbarItems();
                        });
                    }
                }
            }

            pageBase?.HideWaiting();
        }

        /// <summary>
        /// Appends each error message and then each warning message, with a newline after each one.
        /// For example, error "A" and warning "B" give "A\nB\n". Any entry, even one with an empty
        /// message, makes the text non-empty, which shows an alert and returns false. Errors and
        /// Warnings must both be non-null for the loops to run.
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            string errorsOrWarnings = string.Empty;
            foreach (var item in responseBase.Errors)
            {
                errorsOrWarnings += item.Message + "\n";
            }

            foreach (var item in responseBase.Warnings)
            {
                errorsOrWarnings += item.Message + "\n";
            }

            if (errorsOrWarnings != string.Empty)
            {
                Device.BeginInvokeOnMainThread(async () => await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the same fixed absolute Uri for every call, without reading callerWaiting.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri("http://www.worktime-vendor.example/");
        }
        #endregion IApiCallerDone
    }
}
