using System.Collections;
using System.Globalization;
using Microsoft.Maui.Controls.Shapes;
using DrameLix.Util;

namespace MobileApp.Shared.Converters.Common;

/// <summary>
/// The opposite of a bool (both ways).
/// </summary>
public class BoolInvertConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is not true;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is not true;
}

/// <summary>
/// True when every value is true.
/// </summary>
public class AllTrueConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) => values != null && values.All(value => value is true);

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// True for a value that is there: not null, and for a text not empty.
/// </summary>
public class HasValueConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// True for null or an empty text.
/// </summary>
public class HasNoValueConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is string text ? string.IsNullOrWhiteSpace(text) : value == null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// True for a value (Invert: for null).
/// </summary>
public class NullToBoolConverter : IValueConverter
{
    public bool Invert { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value != null) != Invert;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// Visible when the text is not empty.
/// </summary>
public class TextToVisibilityConverter : HasValueConverter;

/// <summary>
/// True for a list with at least one item (with "invert": without any).
/// </summary>
public class HasItemsConverter : IValueConverter
{
    protected virtual int Minimum => 1;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var count = value is IEnumerable items ? items.Cast<object>().Count() : 0;
        return (count >= Minimum) != (parameter as string == "invert");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// True for a list with more than one item.
/// </summary>
public class HasMultipleItemsConverter : HasItemsConverter
{
    protected override int Minimum => 2;
}

/// <summary>
/// True for a number above zero.
/// </summary>
public class IntGreaterThanZeroToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int number && number > 0;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// True when the value equals the parameter (an enum value, or its name).
/// </summary>
public class EnumToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null && parameter != null && (Equals(value, parameter) || value.ToString() == parameter.ToString());

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// True when the value is the parameter.
/// </summary>
public class ValueIsParameterConverter : EnumToBoolConverter;

/// <summary>
/// True when the list (first value) holds the item (second value).
/// </summary>
public class ListContainsConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
        values?.Length > 1 && values[0] is IEnumerable list && list.Cast<object>().Contains(values[1]);

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// The non-empty values joined with a space (for screen readers: one description of several
/// parts).
/// </summary>
public class StringConcatenateMultiValueConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
        string.Join(parameter as string ?? " ", (values ?? []).Select(value => value?.ToString()).Where(text => !string.IsNullOrWhiteSpace(text)));

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// A date as dd/MM/yyyy; no date (null, or the base date) shows the parameter.
/// </summary>
public class DateToStringConverter : IValueConverter
{
    protected virtual UtilFormatting.DateTimeFormat Format(object parameter) => UtilFormatting.DateTimeFormat.DdMMyyyy;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is DateTime date && date != DateTime.MinValue && date.Date != MauiConst.Basedate.Date
            ? UtilFormatting.FormatDate(date, Format(parameter))
            : parameter as string ?? string.Empty;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        DateTime.TryParseExact(value as string, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;
}

/// <summary>
/// A date, with the time when the parameter is "ShowTime".
/// </summary>
public class DateTimeToStringConverter : DateToStringConverter
{
    protected override UtilFormatting.DateTimeFormat Format(object parameter) =>
        parameter as string == "ShowTime" ? UtilFormatting.DateTimeFormat.DdMMyyyyHhmm : UtilFormatting.DateTimeFormat.DdMMyyyy;
}

/// <summary>
/// The corners of a row by its place in the list (first value, second the row): the first row
/// rounds the top, the last the bottom.
/// </summary>
public class ListCornerRadiusConverter : IMultiValueConverter
{
    public double Radius { get; set; } = 8;

    protected virtual Type BlockType(object[] values, object parameter) => parameter as Type;

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var (index, count) = ListPosition.Of(values, BlockType(values, parameter));
        if (index < 0)
        {
            return new CornerRadius(Radius);
        }

        var top = index == 0 ? Radius : 0;
        var bottom = index == count - 1 ? Radius : 0;
        return new CornerRadius(top, top, bottom, bottom);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// The border of a row by its place in the list: rows share the line between them.
/// </summary>
public class ListBorderThicknessConverter : IMultiValueConverter
{
    protected virtual Type BlockType(object[] values, object parameter) => parameter as Type;

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var (index, _) = ListPosition.Of(values, BlockType(values, parameter));
        return new Thickness(1, index <= 0 ? 1 : 0, 1, 1);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// The same, counting only the rows of the row's own type (or the type given as parameter), so
/// headers between groups start a new block.
/// </summary>
public class ListCornerRadiusByTypeConverter : ListCornerRadiusConverter
{
    protected override Type BlockType(object[] values, object parameter) => parameter as Type ?? values?.LastOrDefault()?.GetType();
}

public class ListBorderThicknessByTypeConverter : ListBorderThicknessConverter
{
    protected override Type BlockType(object[] values, object parameter) => parameter as Type ?? values?.LastOrDefault()?.GetType();
}

internal static class ListPosition
{
    /// <summary>
    /// The row's index in its block and the block's size: the run of neighbouring rows of the type
    /// (all rows without one).
    /// </summary>
    public static (int Index, int Count) Of(object[] values, Type type)
    {
        if (values?.Length < 2 || values[0] is not IEnumerable source || values[^1] == null)
        {
            return (-1, 0);
        }

        var items = source.Cast<object>().ToList();
        var position = items.IndexOf(values[^1]);
        if (position < 0)
        {
            return (-1, 0);
        }

        if (type == null)
        {
            return (position, items.Count);
        }

        var start = position;
        while (start > 0 && type.IsInstanceOfType(items[start - 1]))
        {
            start--;
        }

        var end = position;
        while (end < items.Count - 1 && type.IsInstanceOfType(items[end + 1]))
        {
            end++;
        }

        return (position - start, end - start + 1);
    }
}

/// <summary>
/// The profile picture of a user or profile (ProfilePicture bytes), else the default avatar.
/// </summary>
public class ProfilePictureConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var picture = Picture(value);
        return picture == null ? ImageSource.FromFile("icon_profile") : ImageSource.FromStream(() => new MemoryStream(picture));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    internal static byte[] Picture(object value)
    {
        var type = value?.GetType();
        var hasPicture = type?.GetProperty("HasProfilePicture")?.GetValue(value) as bool? ?? true;
        return hasPicture && type?.GetProperty("ProfilePicture")?.GetValue(value) is byte[] { Length: > 0 } bytes ? bytes : null;
    }
}

/// <summary>
/// A picture fills its circle; the default avatar sits in its middle.
/// </summary>
public class ProfilePictureOptionsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        ProfilePictureConverter.Picture(value) == null ? LayoutOptions.Center : LayoutOptions.Fill;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// A picture is cut round (the parameter is the radius).
/// </summary>
public class ProfilePictureClipConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (ProfilePictureConverter.Picture(value) == null || !double.TryParse(parameter?.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out var radius))
        {
            return null;
        }

        return new EllipseGeometry(new Point(radius, radius), radius, radius);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// The radio image of a row: filled when selected.
/// </summary>
public class IsSelectedToRadioButtonImageSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? "icon_radio_selected" : "icon_radio";

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
