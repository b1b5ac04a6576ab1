/*
 * Reports whether a bound string is null, empty or whitespace, inverted either by the Invert
 * property or by the converter parameter "invert", which takes precedence.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace DrameLix.Converters
{
    public class StringIsNullOrEmptyToBoolConverter : IValueConverter
    {
        public bool Invert { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null)
            {
                if (parameter is string stringParameter && stringParameter == "invert")
                {
                    // The parameter forces inversion even when Invert is false.
                    return !string.IsNullOrWhiteSpace((string)value);
                }
            }

            // The cast throws for a bound value that is not a string.
            return Invert ? !string.IsNullOrWhiteSpace((string)value) : string.IsNullOrWhiteSpace((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
