/*
 * One-way converter that yields true for any ElementType other than Simple. Converting back throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using MobileApp.Common.Enums;

namespace MobileApp.Ui.Helper
{
    public class ElementTypeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast means a null value throws instead of returning false.
            return (ElementType) value != ElementType.Simple;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
