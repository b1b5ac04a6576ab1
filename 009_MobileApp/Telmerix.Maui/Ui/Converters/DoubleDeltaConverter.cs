using System.Globalization;

namespace MobileApp.Ui.Converters
{
    /// <summary>
    /// Adds the delta given to a bound number (a row's title height less the room its borders take). One-way.
    /// </summary>
    public class DoubleDeltaConverter : IValueConverter
    {
        private readonly double delta;

        public DoubleDeltaConverter(double delta)
        {
            this.delta = delta;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => System.Convert.ToDouble(value, CultureInfo.InvariantCulture) + delta;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
