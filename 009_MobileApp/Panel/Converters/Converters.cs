/*
 * Value converters for bindings that turn a bound value into a bool, a grid row height, a colour
 * or upper-case text. All but InverseBoolConverter are one-way and throw NotSupportedException
 * from ConvertBack.
 */
using MobileApp.Helpers;
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace MobileApp.Converters
{
    /// <summary>
    /// Anything that is not a boxed true converts to true, including null and non-bool values;
    /// ConvertBack is the same test, so a two-way binding round-trips.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>
    /// True when the value has text (a field is shown only when it has something to show).
    /// </summary>
    public class IsEmptyToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Tests the value's ToString, so null and "" give false, while non-strings count as text:
        /// the number 0 gives "0" and so true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value?.ToString());

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// True when the collection has items.
    /// </summary>
    public class IsEmptyObservableToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Only the first MoveNext is called, so one item is enough; null and non-enumerable values
        /// give false, and a string counts as a collection of its characters.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is IEnumerable items && items.GetEnumerator().MoveNext();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class IsNotNullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A grid row shown (auto height) or collapsed (height 0).
    /// </summary>
    public class BoolToGridRowHeightConverter : IValueConverter
    {
        /// <summary>
        /// Null, non-bool and false all collapse the row to height 0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? GridLength.Auto : new GridLength(0);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A request's state id to its colour: new, in progress, finished, other.
    /// </summary>
    public class StateIdToBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a boxed int, such as null or a long, becomes -1 and falls to the
            // default colour, as does any int other than 0, 1 or 2, e.g. 3.
            switch (value is int stateId ? stateId : -1)
            {
                case 0:
                    return Color.FromHex(AppConstants.NewRequestColor);
                case 1:
                    return Color.FromHex(AppConstants.ProgressRequestColor);
                case 2:
                    return Color.FromHex(AppConstants.FinishRequestColor);
                default:
                    return Color.FromHex(AppConstants.UnknownRequestColor);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class ToUpperCaseConverter : IValueConverter
    {
        /// <summary>
        /// Upper-cases with the binding's culture; null stays null rather than becoming empty text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString().ToUpper(culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
