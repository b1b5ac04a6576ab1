// Stand-in for Xamarin.CommunityToolkit (assembly Xamarin.CommunityToolkit): the InvertedBoolConverter.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    /// <summary>Turns true into false and false into true, both ways.</summary>
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool flag ? !flag : throw new ArgumentException("Value is not a bool.", nameof(value));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            Convert(value, targetType, parameter, culture);
    }
}
