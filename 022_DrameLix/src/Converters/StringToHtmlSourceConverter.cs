/*
 * Wraps a bound value's text in an HtmlWebViewSource for a WebView; a null value gives a source
 * with null Html.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace DrameLix.Converters
{
    public class StringToHtmlSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new HtmlWebViewSource { Html = value?.ToString() };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
