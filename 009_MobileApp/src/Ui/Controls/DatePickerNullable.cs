using System;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// Date picker whose value may be empty: NullableDate is null until a date is set or picked.
    /// </summary>
    public class DatePickerNullable : DatePicker
    {
        public static readonly BindableProperty NullableDateProperty =
            BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(DatePickerNullable), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) =>
                {
                    if (n is DateTime date)
                    {
                        ((DatePickerNullable)b).Date = date;
                    }
                });

        public DatePickerNullable()
        {
            DateSelected += (sender, e) => NullableDate = e.NewDate;
        }

        public DateTime? NullableDate
        {
            get { return (DateTime?)GetValue(NullableDateProperty); }
            set { SetValue(NullableDateProperty, value); }
        }
    }
}
