using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileApp.Shared.ValueConverters
{
    /// <summary>
    /// Shows an element when a bound flag is false (and the reverse); a missing value counts as
    /// false.
    /// </summary>
    public class NotBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }
    }
}
