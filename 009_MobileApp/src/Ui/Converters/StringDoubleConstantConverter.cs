/*
 * A one-way binding converter that maps a string to one of two doubles, depending on whether the
 * string is null or empty.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace MobileApp.Ui.Converters;

public class StringDoubleConstantConverter : IValueConverter
{
    private double constantNullOrEmpty;
    private double constantWithValue;

    public StringDoubleConstantConverter(double constantNullOrEmpty, double constantWithValue)
    {
        this.constantNullOrEmpty = constantNullOrEmpty;
        this.constantWithValue = constantWithValue;
    }

    /// <summary>
    /// Any value that is neither null nor a string makes the cast throw; for example, with
    /// constants (0, 40), "" gives 0 and "x" gives 40.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => string.IsNullOrEmpty((string)value) ? constantNullOrEmpty : constantWithValue;
    /// <summary>
    /// The converter is one-way only.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
