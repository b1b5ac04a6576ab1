/*
 * Value converters for one-way Xamarin.Forms bindings, mapping a bool, string or number to a
 * color, text, flag, alignment, time string or layout option. Every ConvertBack throws
 * NotImplementedException, so none can serve a two-way binding. Each Convert casts its input
 * directly, so a wrongly typed value, or null for the bool and double casts, throws instead of
 * falling back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace MobileApp.Ui.Converters
{
    public class BoolColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a List<Color> with at least two entries: true picks index 0,
            // false picks index 1.
            List<Color> content = (List<Color>)parameter;
            return (bool)value ? content[0] : content[1];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class BoolTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same scheme as BoolColorConverter, with strings: content[0] for true, content[1] for
            // false.
            List<string> content = (List<string>) parameter;
            return ((bool) value == false ? content[1] : content[0]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class InverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class StringVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and empty strings give false and anything else gives true, so "" → false and
            // "a" → true.
            return !string.IsNullOrEmpty((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class StringYAlignConverter : IValueConverter
    {
        private TextAlignment defaultTextAlignment;

        /// <summary>
        /// The alignment passed here is returned for non-empty strings; null or empty strings
        /// always get Center.
        /// </summary>
        public StringYAlignConverter(TextAlignment textAlignment)
        {
            defaultTextAlignment = textAlignment;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty((string)value) ? TextAlignment.Center : defaultTextAlignment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class TimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double totalSeconds = (double)value;
            // The double is truncated toward zero to whole seconds, so 125.9 becomes 125 and
            // formats as 02:05. Only the minutes and seconds components are printed, so 3725
            // seconds (1 h 2 min 5 s) also shows 02:05.
            TimeSpan ts = new TimeSpan(0, 0, (int)totalSeconds);

            return ts.ToString("mm\\:ss");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class ZeroLayoutOptionsConverter : IValueConverter
    {
        private LayoutOptions zeroLayoutOptions;
        private LayoutOptions overZeroLayoutOptions;

        public ZeroLayoutOptionsConverter(LayoutOptions zeroLayoutOptions, LayoutOptions overZeroLayoutOptions)
        {
            this.zeroLayoutOptions = zeroLayoutOptions;
            this.overZeroLayoutOptions = overZeroLayoutOptions;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value strictly above zero picks the second constructor argument; zero, negatives
            // and NaN pick the first.
            return (double)value > 0 ? this.overZeroLayoutOptions : this.zeroLayoutOptions;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
