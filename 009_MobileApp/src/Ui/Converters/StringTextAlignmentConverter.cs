/*
 * A one-way binding converter that picks between two text alignments by comparing the bound string
 * to a fixed value. An empty fixed value instead tests the string for null or empty.
 */
using System;
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MobileApp.Ui.Converters;

public class StringTextAlignmentConverter : IValueConverter
{
    private TextAlignment equalsTextAlignment;
    private TextAlignment nonEqualsTextAlignment;
    private string equalsValue;

    public StringTextAlignmentConverter(TextAlignment equalsTextAlignment, TextAlignment nonEqualsTextAlignment, string equalsValue)
    {
        this.equalsTextAlignment = equalsTextAlignment;
        this.nonEqualsTextAlignment = nonEqualsTextAlignment;
        this.equalsValue = equalsValue;
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var stringValue = (string)value;
        // With equalsValue "End", the value "End" gives equalsTextAlignment and any other string
        // gives the other. With an empty equalsValue, null and "" select equalsTextAlignment.
        return string.IsNullOrEmpty(equalsValue) ? string.IsNullOrEmpty(stringValue) ? equalsTextAlignment : nonEqualsTextAlignment : stringValue == equalsValue ? equalsTextAlignment : nonEqualsTextAlignment;
    }

    /// <summary>
    /// The converter is one-way only.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
