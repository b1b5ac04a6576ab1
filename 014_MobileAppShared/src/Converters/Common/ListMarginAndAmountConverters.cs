using System.Globalization;
using DrameLix.Util;

namespace MobileApp.Shared.Converters.Common;

/// <summary>
/// The vertical padding of a row by its place in the list: room above the first row and below the
/// last, none between rows.
/// </summary>
public class ListMarginVerticalOnlyConverter : IMultiValueConverter
{
    public double Margin { get; set; } = 8;

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var (index, count) = ListPosition.Of(values, parameter as Type);
        return new Thickness(0, index <= 0 ? Margin : 0, 0, index < 0 || index == count - 1 ? Margin : 0);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// An amount as the app writes amounts, with the number of decimals given as parameter (two without).
/// </summary>
public class DecimalToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not decimal amount)
        {
            return string.Empty;
        }

        var decimals = int.TryParse(parameter?.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var count) ? count : 2;
        return UtilFormatting.FormatAmount(amount, decimalCount: decimals);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
