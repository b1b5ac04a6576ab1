// Stands in for the CommunityToolkit.Maui package: the converters that test a value and give a bool.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Converters
{
    /// <summary>
    /// true gives false and back; a value that is no bool is refused.
    /// </summary>
    public class InvertedBoolConverter : ValueConverterExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Invert(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Invert(value);

        private static object Invert(object value)
        {
            return value is bool b ? !b : throw new ArgumentException("Value must be a bool.", nameof(value));
        }
    }

    public class IsNullConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is null;
    }

    public class IsNotNullConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is not null;
    }

    public class IsStringNullOrEmptyConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => string.IsNullOrEmpty(value as string);
    }

    public class IsStringNotNullOrEmptyConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);
    }

    /// <summary>
    /// true when the value is a sequence with at least one item.
    /// </summary>
    public class IsListNotNullOrEmptyConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable items && items.GetEnumerator().MoveNext();
        }
    }

    /// <summary>
    /// 0 gives false, any other number true.
    /// </summary>
    public class IntToBoolConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int number ? number != 0 : throw new ArgumentException("Value must be an int.", nameof(value));
        }
    }

    /// <summary>
    /// true when the enum value is one of TrueValues.
    /// </summary>
    public class EnumToBoolConverter : BaseConverterOneWay
    {
        public IList<Enum> TrueValues { get; } = new List<Enum>();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum enumValue ? TrueValues.Contains(enumValue) : throw new ArgumentException("Value must be an enum.", nameof(value));
        }
    }

    /// <summary>
    /// true when every bound value is true; a value that is no bool counts as false.
    /// </summary>
    public class AllTrueConverter : ValueConverterExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values != null && values.All(x => x is true);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{nameof(AllTrueConverter)} only converts one way.");
        }
    }
}
