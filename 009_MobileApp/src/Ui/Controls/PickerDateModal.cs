/*
 * Builds a date-picker panel: a calendar above a row of Clear, Cancel and OK buttons, colored from
 * the page's button style and optionally laid over a tinted backdrop. Callers first call
 * BuildView, which creates the calendar that DefineCurrentDate, GetCurrentDate and CleanUp then
 * work on. The host is told of the outcome only through OkClicked and CancelClicked and reads the
 * chosen date with GetCurrentDate. When auto-close is on, a tap on a day raises OkClicked at once
 * and no OK button is shown.
 */
using System;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    public class PickerDateModal
    {
        private static DesignStylePage currentDesign;
        private readonly DesignStylePage _designStylePage;

        /// <summary>
        /// Created and subscribed in BuildView and unsubscribed and dropped in CleanUp, so it is
        /// null before the first BuildView and after CleanUp.
        /// </summary>
        private SfCalendar _calendarSf;
        /// <summary>
        /// When true, a calendar tap raises OkClicked itself and the OK button is left out of the
        /// button row.
        /// </summary>
        private readonly bool AutoCloseAfterSelection;
        private readonly bool DisplayInModal;
        /// <summary>
        /// Controls only whether the Clear button is added to the row; the button is built either
        /// way.
        /// </summary>
        private readonly bool CanClear;

        public event EventHandler CancelClicked;

        public event EventHandler OkClicked;

        public PickerDateModal(DesignStylePage designStylePage, bool autoCloseAfterSelection,
            bool displayInModal, bool canClear)
        {
            currentDesign = designStylePage;
            _designStylePage = designStylePage;
            AutoCloseAfterSelection = autoCloseAfterSelection;
            DisplayInModal = displayInModal;
            CanClear = canClear;
        }

        /// <summary>
        /// Detaching the tap handler before dropping the reference keeps a calendar that still has
        /// a subscription from calling back into this object; calling it twice is harmless because
        /// of the null check.
        /// </summary>
        public void CleanUp()
        {
            if (_calendarSf != null) _calendarSf.OnCalendarTapped -= CalendarSf_OnCalendarTapped;
            _calendarSf = null;
        }

        /// <summary>
        /// Needs BuildView to have run, since it dereferences the calendar directly.
        /// </summary>
        public void DefineCurrentDate(DateTime? date)
        {
            if (date != null)
            {
                _calendarSf.MoveToDate = date.Value;
                _calendarSf.SelectedDate = date.Value;
            }
            else
            {
                // With no date given, the calendar still opens on today's month but shows no
                // selection, so GetCurrentDate returns null until the user taps a day.
                _calendarSf.MoveToDate = DateTime.Now.Date;
                _calendarSf.SelectedDate = null;
            }
        }

        /// <summary>
        /// Returns null when nothing is selected, including after Clear.
        /// </summary>
        public DateTime? GetCurrentDate()
        {
            return _calendarSf.SelectedDate;
        }

        public View BuildView()
        {
            // Row 0 is star-sized so the calendar takes all height left after row 1, which is
            // auto-sized to fit the buttons.
            var grid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                IsClippedToBounds = true
            };

            var textColor = DesignStyleHelper.ConvertFromHex(_designStylePage.Button.TextColor);
            var background = DesignStyleHelper.ConvertFromHex(_designStylePage.Button.BackgroundColor);

            _calendarSf = new SfCalendar
            {
                Locale = Container.Languages.CultureForLanguage(Settings.CurrentLanguage),
                NavigateToMonthOnInActiveDatesSelection = true,
                ShowLeadingAndTrailingDays = false
            };
            _calendarSf.MonthViewSettings.SelectedDayTextColor = textColor;
            _calendarSf.MonthViewSettings.DateSelectionColor = background;
            _calendarSf.MonthViewSettings.TodaySelectionTextColor = textColor;
            _calendarSf.MonthViewSettings.TodaySelectionBackgroundColor = background;
            _calendarSf.MonthViewSettings.TodayBorderColor = background;
            // Paired with the removal in CleanUp; calling BuildView again replaces the field and
            // subscribes the new calendar, while the old one keeps its handler.
            _calendarSf.OnCalendarTapped += CalendarSf_OnCalendarTapped;

            grid.Children.Add(_calendarSf, 0, 0);

            var stackLayout = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10
            };

            var buttonClear = new ButtonViewDefault(_designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = Resources.GlobalResources.DateDialogClear,
                    TextColor = textColor,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button)),
                    BackgroundColor = background
                }
            };
            // Clear empties the selection before raising OkClicked, so a handler that calls
            // GetCurrentDate receives null and can treat it as a cleared value.
            buttonClear.Button.Clicked += (sender, e) =>
            {
                // When the check returns false the click is ignored, so no event is raised for
                // that tap.
                if (!DoubleTapChecker.CheckDoubleTap()) return;
                _calendarSf.SelectedDate = null;
                OkClicked?.Invoke(this, null);
            };

            if (CanClear) stackLayout.Children.Add(buttonClear);

            var buttonCancel = new ButtonViewDefault(_designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = Resources.GlobalResources.Cancel, TextColor = textColor,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button)),
                    BackgroundColor = background
                }
            };
            buttonCancel.Button.Clicked += (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap()) return;
                CancelClicked?.Invoke(this, null);
            };
            stackLayout.Children.Add(buttonCancel);

            var buttonOk = new ButtonViewDefault(_designStylePage)
            {
                Margin = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = Resources.GlobalResources.Ok, TextColor = textColor,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button)),
                    BackgroundColor = background
                }
            };
            buttonOk.Button.Clicked += (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap()) return;
                OkClicked?.Invoke(this, null);
            };
            // In auto-close mode a tap already confirms the choice, so OK would be redundant;
            // Clear and Cancel stay.
            if (!AutoCloseAfterSelection) stackLayout.Children.Add(buttonOk);

            grid.Children.Add(stackLayout, 0, 1);

            // The one-unit padding lets this view's button-colored background show around the
            // white grid as a thin border, and the horizontal margin of 20 keeps it off the screen
            // edges.
            var content = new ContentView
            {
                Content = grid,
                BackgroundColor = background,
                Padding = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0)
            };

            var contentModal = new ContentView
            {
                Content = content,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DisplayInModal ? Color.FromHex("#C0808080") : Color.Transparent,
                IsVisible = true,
            };

            if (DisplayInModal)
            {
                // Size is a fraction of the device, for example a 400-unit-wide screen gives a
                // 360-unit-wide modal.
                contentModal.WidthRequest = UiHelper.DeviceWidth * 0.9;
                contentModal.HeightRequest = UiHelper.DeviceHeight * 0.9;
            }

            return contentModal;
        }

        private void CalendarSf_OnCalendarTapped(object sender, CalendarTappedEventArgs e)
        {
            // Moving to the tapped date matters for taps that switch the shown month, so the view
            // follows the new selection.
            _calendarSf.MoveToDate = e.DateTime;
            _calendarSf.SelectedDate = e.DateTime;
            // Raises OkClicked with a null sender, unlike the buttons, which pass this.
            if (AutoCloseAfterSelection) OkClicked.Invoke(null, null);
        }
    }
}
