using System.Globalization;
using MobileApp.Shared.Localization;

namespace MobileApp.Shared.Converters.Accounts;

/// <summary>
/// The icon named by the parameter while the value is true; no icon otherwise (a toolbar item hides so).
/// </summary>
public class IconVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? parameter as string : null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// Yes or no.
/// </summary>
public class BoolToStringExtendedConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? AppResources.general_yes : AppResources.general_no;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// Whether a date is unset (the minimum or the base date); the parameter "invert" asks whether it is set.
/// </summary>
public class DateIsMinDateOrBaseDateToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var unset = value is not DateTime date || date == DateTime.MinValue || date.Date == new DateTime(1900, 1, 1);
        return "invert".Equals(parameter as string, StringComparison.OrdinalIgnoreCase) ? !unset : unset;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// The corners of a block of the account details: the last block (no third-party clause follows) is rounded at the bottom.
/// </summary>
public class AccountDetailActionBankAccountDetailsThirdPartyClauseCornerRadiusConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
        values?.LastOrDefault() == null ? new CornerRadius(0, 0, 8, 8) : new CornerRadius(0);

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
