using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileApp.Forms.Items
{
    /// <summary>
    /// An amount and its text in an entry, in the current culture (the item page turns a typed "." into its
    /// decimal separator); text that is no number, such as an emptied entry, leaves the amount as it was.
    /// </summary>
    public class DecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is decimal amount ? amount.ToString(CultureInfo.CurrentCulture) : value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return decimal.TryParse(value as string, NumberStyles.Number, CultureInfo.CurrentCulture, out var amount) ? amount : Binding.DoNothing;
        }
    }
}
