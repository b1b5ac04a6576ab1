// Stand-in for Syncfusion.Xamarin.SfCalendar (assembly Syncfusion.SfCalendar.XForms): a month calendar, written from its callers.
// It shows the month of MoveToDate as rows of day buttons; tapping a day raises OnCalendarTapped.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public class CalendarTappedEventArgs : EventArgs
    {
        public CalendarTappedEventArgs(DateTime dateTime)
        {
            DateTime = dateTime;
        }

        public DateTime DateTime { get; }
    }

    public partial class MonthViewSettings : Element
    {
        public Color SelectedDayTextColor { get; set; }

        public static readonly BindableProperty DateSelectionColorProperty =
            BindableProperty.Create(nameof(DateSelectionColor), typeof(Color), typeof(MonthViewSettings), Color.Default);

        public Color DateSelectionColor
        {
            get { return (Color)GetValue(DateSelectionColorProperty); }
            set { SetValue(DateSelectionColorProperty, value); }
        }

        public Color TodaySelectionTextColor { get; set; }

        public static readonly BindableProperty TodaySelectionBackgroundColorProperty =
            BindableProperty.Create(nameof(TodaySelectionBackgroundColor), typeof(Color), typeof(MonthViewSettings), Color.Default);

        public Color TodaySelectionBackgroundColor
        {
            get { return (Color)GetValue(TodaySelectionBackgroundColorProperty); }
            set { SetValue(TodaySelectionBackgroundColorProperty, value); }
        }

        public static readonly BindableProperty TodayBorderColorProperty =
            BindableProperty.Create(nameof(TodayBorderColor), typeof(Color), typeof(MonthViewSettings), Color.Default);

        public Color TodayBorderColor
        {
            get { return (Color)GetValue(TodayBorderColorProperty); }
            set { SetValue(TodayBorderColorProperty, value); }
        }
    }

    public partial class SfCalendar : ContentView
    {
        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfCalendar), null,
                propertyChanged: (b, o, n) => ((SfCalendar)b).BuildMonth());

        public static readonly BindableProperty MoveToDateProperty =
            BindableProperty.Create(nameof(MoveToDate), typeof(DateTime), typeof(SfCalendar), DateTime.Today,
                propertyChanged: (b, o, n) => ((SfCalendar)b).BuildMonth());

        public SfCalendar()
        {
            OnCalendarTapped += (s, e) => SelectTappedDate(e.DateTime);
            BuildMonth();
        }

        public event EventHandler<CalendarTappedEventArgs> OnCalendarTapped;

        public CultureInfo Locale { get; set; } = CultureInfo.CurrentCulture;

        public bool NavigateToMonthOnInActiveDatesSelection { get; set; }

        public bool ShowLeadingAndTrailingDays { get; set; } = true;

        public MonthViewSettings MonthViewSettings { get; set; } = new MonthViewSettings();

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public DateTime MoveToDate
        {
            get { return (DateTime)GetValue(MoveToDateProperty); }
            set { SetValue(MoveToDateProperty, value); }
        }

        private void BuildMonth()
        {
            var first = new DateTime(MoveToDate.Year, MoveToDate.Month, 1);
            var layout = new StackLayout();
            layout.Children.Add(new Label { Text = first.ToString("MMMM yyyy", Locale ?? CultureInfo.CurrentCulture) });
            // Unlike the Syncfusion month view, this lists only the days of the shown month in one
            // column. It has no week-day grid and no leading or trailing days, whatever
            // ShowLeadingAndTrailingDays says. The selected day is marked with an asterisk, and no
            // MonthViewSettings colour is applied.
            for (var day = first; day.Month == first.Month; day = day.AddDays(1))
            {
                var date = day;
                var text = date.Day.ToString(CultureInfo.InvariantCulture) + (SelectedDate?.Date == date ? " *" : string.Empty);
                var button = new Button { Text = text };
                button.Clicked += (s, e) => OnCalendarTapped?.Invoke(this, new CalendarTappedEventArgs(date));
                layout.Children.Add(button);
            }

            Content = layout;
        }
    }
}
