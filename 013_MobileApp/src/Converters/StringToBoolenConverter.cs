/*
 * Binding converter that turns a value into true only when it is a non-empty string; null, "" and
 * non-string values all give false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileApp.Converters
{
    public class StringToBoolenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // Whitespace is not treated as empty here, so " " converts to true.
                if (string.IsNullOrEmpty((string)value))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Always throws, so the converter only supports one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
