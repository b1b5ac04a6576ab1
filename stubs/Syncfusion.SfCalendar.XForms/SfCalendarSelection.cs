// Stand-in for Syncfusion.Xamarin.SfCalendar (assembly Syncfusion.SfCalendar.XForms): selection modes, limits, the
// selection command and the view settings the XAML of the task manager sets.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public enum SelectionMode
    {
        SingleSelection,
        RangeSelection
    }

    /// <summary>A range of selected dates.</summary>
    public class SelectionRange
    {
        public SelectionRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }

    public partial class MonthViewSettings
    {
        /// <summary>
        /// BuildMonth reads none of these colours, nor DayHeaderFormat, so in this stub they change
        /// nothing on screen. The Syncfusion month view paints its cells and headers with them.
        /// </summary>
        public static readonly BindableProperty CurrentMonthBackgroundColorProperty = ColorProperty(nameof(CurrentMonthBackgroundColor));
        public static readonly BindableProperty CurrentMonthTextColorProperty = ColorProperty(nameof(CurrentMonthTextColor));
        public static readonly BindableProperty DayHeaderBackgroundColorProperty = ColorProperty(nameof(DayHeaderBackgroundColor));
        public static readonly BindableProperty DayHeaderTextColorProperty = ColorProperty(nameof(DayHeaderTextColor));
        public static readonly BindableProperty DisabledBackgroundColorProperty = ColorProperty(nameof(DisabledBackgroundColor));
        public static readonly BindableProperty DisabledTextColorProperty = ColorProperty(nameof(DisabledTextColor));
        public static readonly BindableProperty HeaderBackgroundColorProperty = ColorProperty(nameof(HeaderBackgroundColor));
        public static readonly BindableProperty HeaderTextColorProperty = ColorProperty(nameof(HeaderTextColor));
        public static readonly BindableProperty PreviousMonthBackgroundColorProperty = ColorProperty(nameof(PreviousMonthBackgroundColor));
        public static readonly BindableProperty PreviousMonthTextColorProperty = ColorProperty(nameof(PreviousMonthTextColor));
        public static readonly BindableProperty TodayTextColorProperty = ColorProperty(nameof(TodayTextColor));

        public Color CurrentMonthBackgroundColor { get { return (Color)GetValue(CurrentMonthBackgroundColorProperty); } set { SetValue(CurrentMonthBackgroundColorProperty, value); } }
        public Color CurrentMonthTextColor { get { return (Color)GetValue(CurrentMonthTextColorProperty); } set { SetValue(CurrentMonthTextColorProperty, value); } }
        public Color DayHeaderBackgroundColor { get { return (Color)GetValue(DayHeaderBackgroundColorProperty); } set { SetValue(DayHeaderBackgroundColorProperty, value); } }
        public Color DayHeaderTextColor { get { return (Color)GetValue(DayHeaderTextColorProperty); } set { SetValue(DayHeaderTextColorProperty, value); } }
        public Color DisabledBackgroundColor { get { return (Color)GetValue(DisabledBackgroundColorProperty); } set { SetValue(DisabledBackgroundColorProperty, value); } }
        public Color DisabledTextColor { get { return (Color)GetValue(DisabledTextColorProperty); } set { SetValue(DisabledTextColorProperty, value); } }
        public Color HeaderBackgroundColor { get { return (Color)GetValue(HeaderBackgroundColorProperty); } set { SetValue(HeaderBackgroundColorProperty, value); } }
        public Color HeaderTextColor { get { return (Color)GetValue(HeaderTextColorProperty); } set { SetValue(HeaderTextColorProperty, value); } }
        public Color PreviousMonthBackgroundColor { get { return (Color)GetValue(PreviousMonthBackgroundColorProperty); } set { SetValue(PreviousMonthBackgroundColorProperty, value); } }
        public Color PreviousMonthTextColor { get { return (Color)GetValue(PreviousMonthTextColorProperty); } set { SetValue(PreviousMonthTextColorProperty, value); } }
        public Color TodayTextColor { get { return (Color)GetValue(TodayTextColorProperty); } set { SetValue(TodayTextColorProperty, value); } }

        /// <summary>The format of the week-day names ("EEE": three letters).</summary>
        public string DayHeaderFormat { get; set; }

        private static BindableProperty ColorProperty(string name) =>
            BindableProperty.Create(name, typeof(Color), typeof(MonthViewSettings), Color.Default);
    }

    /// <summary>The look of the year view. An element, so its colours can come from resources.</summary>
    public class YearViewSettings : Element
    {
        public static readonly BindableProperty HeaderBackgroundProperty = ColorProperty(nameof(HeaderBackground));
        public static readonly BindableProperty LayoutBackgroundProperty = ColorProperty(nameof(LayoutBackground));
        public static readonly BindableProperty MonthHeaderTextColorProperty = ColorProperty(nameof(MonthHeaderTextColor));
        public static readonly BindableProperty MonthLayoutBackgroundProperty = ColorProperty(nameof(MonthLayoutBackground));
        public static readonly BindableProperty YearHeaderTextColorProperty = ColorProperty(nameof(YearHeaderTextColor));

        public Color HeaderBackground { get { return (Color)GetValue(HeaderBackgroundProperty); } set { SetValue(HeaderBackgroundProperty, value); } }
        public Color LayoutBackground { get { return (Color)GetValue(LayoutBackgroundProperty); } set { SetValue(LayoutBackgroundProperty, value); } }
        public Color MonthHeaderTextColor { get { return (Color)GetValue(MonthHeaderTextColorProperty); } set { SetValue(MonthHeaderTextColorProperty, value); } }
        public Color MonthLayoutBackground { get { return (Color)GetValue(MonthLayoutBackgroundProperty); } set { SetValue(MonthLayoutBackgroundProperty, value); } }
        public Color YearHeaderTextColor { get { return (Color)GetValue(YearHeaderTextColorProperty); } set { SetValue(YearHeaderTextColorProperty, value); } }

        private static BindableProperty ColorProperty(string name) =>
            BindableProperty.Create(name, typeof(Color), typeof(YearViewSettings), Color.Default);
    }

    /// <summary>
    /// A tapped day is selected: in single selection it becomes SelectedDate; in range selection the first tap
    /// starts SelectedRange and the next later day ends it. Days before MinDate (or before today when
    /// EnableDatesInPast is off) cannot be selected. Each selection runs SelectionChangedCommand.
    /// </summary>
    public partial class SfCalendar
    {
        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfCalendar), SelectionMode.SingleSelection);

        public static readonly BindableProperty SelectionChangedCommandProperty =
            BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SfCalendar));

        public static readonly BindableProperty MinDateProperty =
            BindableProperty.Create(nameof(MinDate), typeof(DateTime), typeof(SfCalendar), DateTime.MinValue);

        public static readonly BindableProperty EnableDatesInPastProperty =
            BindableProperty.Create(nameof(EnableDatesInPast), typeof(bool), typeof(SfCalendar), true);

        public static readonly BindableProperty SelectedRangeProperty =
            BindableProperty.Create(nameof(SelectedRange), typeof(object), typeof(SfCalendar), null, BindingMode.TwoWay);

        /// <summary>
        /// This stub ignores this property because it draws no week rows. In the Syncfusion
        /// calendar it sets the day that starts each week.
        /// </summary>
        public static readonly BindableProperty FirstDayofWeekProperty =
            BindableProperty.Create(nameof(FirstDayofWeek), typeof(int), typeof(SfCalendar), 0);

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public ICommand SelectionChangedCommand
        {
            get { return (ICommand)GetValue(SelectionChangedCommandProperty); }
            set { SetValue(SelectionChangedCommandProperty, value); }
        }

        public DateTime MinDate
        {
            get { return (DateTime)GetValue(MinDateProperty); }
            set { SetValue(MinDateProperty, value); }
        }

        public bool EnableDatesInPast
        {
            get { return (bool)GetValue(EnableDatesInPastProperty); }
            set { SetValue(EnableDatesInPastProperty, value); }
        }

        /// <summary>The selected range (a SelectionRange) in range selection.</summary>
        public object SelectedRange
        {
            get { return GetValue(SelectedRangeProperty); }
            set { SetValue(SelectedRangeProperty, value); }
        }

        public int FirstDayofWeek
        {
            get { return (int)GetValue(FirstDayofWeekProperty); }
            set { SetValue(FirstDayofWeekProperty, value); }
        }

        /// <summary>
        /// This stub has no year view, so these settings are never shown.
        /// </summary>
        public YearViewSettings YearViewSettings { get; set; } = new YearViewSettings();

        private void SelectTappedDate(DateTime date)
        {
            date = date.Date;
            if (date < MinDate.Date || !EnableDatesInPast && date < DateTime.Today)
                return;
            object selection;
            if (SelectionMode == SelectionMode.RangeSelection)
            {
                var range = SelectedRange as SelectionRange;
                selection = SelectedRange = range != null && range.StartDate == range.EndDate && date > range.StartDate
                    ? new SelectionRange(range.StartDate, date)
                    : new SelectionRange(date, date);
            }
            else
            {
                SelectedDate = date;
                selection = date;
            }
            if (SelectionChangedCommand != null && SelectionChangedCommand.CanExecute(selection))
                SelectionChangedCommand.Execute(selection);
        }
    }
}
