// Stand-in for the NV.Xamarin.Forms control library (NV.Xamarin.Forms.Converters): the converters the
// match-report app's XAML uses.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace NV.Xamarin.Forms.Converters
{
    /// <summary>
    /// true becomes false and false becomes true, both ways; anything that is not a bool reads as
    /// false, so it gives true.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
