using System.Globalization;

namespace MobileApp.Shared.Converters.Registration;

/// <summary>
/// The colour of a field by its validation message: the error colour while there is one, else the
/// field's usual colour (ErrorKey and ValidKey name the colour resources).
/// </summary>
public class ValidationMessageToColorConverter : IValueConverter
{
    public string ErrorKey { get; set; } = "Error-100";

    public string ValidKey { get; set; } = "White";

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var key = string.IsNullOrEmpty(value as string) ? ValidKey : ErrorKey;
        return Application.Current?.Resources.TryGetValue(key, out var color) == true ? color : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// The border of a field by its validation message.
/// </summary>
public class ValidationMessageToBorderColorConverter : ValidationMessageToColorConverter
{
    public ValidationMessageToBorderColorConverter()
    {
        ErrorKey = "Error-600";
        ValidKey = "Neutral-200";
    }
}
