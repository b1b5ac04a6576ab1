/*
 * Value converters that the pages' bindings use to turn bools, text lengths and picker selections
 * into a bool or a style. Only InverseBoolConverter converts back, by applying the same negation.
 * The others throw NotSupportedException from ConvertBack, so they fit only one-way bindings.
 */
using System;
using System.Globalization;
using ValtaTra.Engage.Models;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>
    /// Negates a bool. Null or a non-bool is read as false, so it gives true. The shared Instance
    /// is usable because the converter keeps no state.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public static readonly InverseBoolConverter Instance = new InverseBoolConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>A validator's IsValid to the style its label takes: TrueStyle when valid, FalseStyle when not.</summary>
    public class BoolToStyleConverter : IValueConverter
    {
        public Style TrueStyle { get; set; }

        public Style FalseStyle { get; set; }

        /// <summary>
        /// Null or a non-bool value gives FalseStyle. An unset style gives null, which leaves the
        /// target's style unset.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? TrueStyle : FalseStyle;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>A text length to whether something was typed.</summary>
    public class DataHasBeenEnteredConverter : IValueConverter
    {
        /// <summary>
        /// Only an int counts: 0 gives false and 3 gives true. Null or a string gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int length && length > 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>A picker's SelectedItem to whether a real item (not the empty "choose" entry) is chosen.</summary>
    public class HasSelectedItemConverter : IValueConverter
    {
        /// <summary>
        /// A LookupListItem with a null or empty Code is the placeholder and counts as nothing
        /// chosen. Any other non-null object counts as chosen.
        /// </summary>
        public static bool IsChosen(object value) => value != null && !(value is LookupListItem item && string.IsNullOrEmpty(item.Code));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => IsChosen(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
