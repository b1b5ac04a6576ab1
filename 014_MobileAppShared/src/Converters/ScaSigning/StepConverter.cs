using System.Globalization;

namespace MobileApp.Shared.Converters.ScaSigning;

/// <summary>
/// The number of a step of the card reader's instructions: the count (of the challenges before it)
/// plus the parameter.
/// </summary>
public class StepConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        ((value as int? ?? 0) + int.Parse(parameter as string ?? "0", CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
