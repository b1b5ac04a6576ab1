/*
 * A one-way binding converter that picks between two layout options by comparing the bound string
 * to a fixed value. An empty fixed value instead tests the string for null or empty.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace MobileApp.Ui.Converters;

public class StringLayoutOptionsConverter : IValueConverter
{
    private LayoutOptions equalsLayoutOptions;
    private LayoutOptions nonEqualsLayoutOptions;
    private string equalsValue;

    public StringLayoutOptionsConverter(LayoutOptions equalsLayoutOptions, LayoutOptions nonEqualsLayoutOptions, string equalsValue)
    {
        this.equalsLayoutOptions = equalsLayoutOptions;
        this.nonEqualsLayoutOptions = nonEqualsLayoutOptions;
        this.equalsValue = equalsValue;
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var stringValue = (string)value;
        // With equalsValue "Left", the value "Left" gives equalsLayoutOptions and "Right" or null
        // gives the other. With an empty equalsValue, null and "" both count as equal.
        return string.IsNullOrEmpty(equalsValue) ? string.IsNullOrEmpty(stringValue) ? equalsLayoutOptions : nonEqualsLayoutOptions : stringValue == equalsValue ? equalsLayoutOptions : nonEqualsLayoutOptions;
    }

    /// <summary>
    /// The converter is one-way only.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
