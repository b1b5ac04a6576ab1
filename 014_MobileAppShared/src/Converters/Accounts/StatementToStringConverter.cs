using MobileApp.Shared.Localization;
using DrameLix.Util;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter used to convert a string to a default text for an empty statement and formatting the text as needed.
    /// </summary>
    internal class StatementToStringConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, non-string and whitespace-only values all show the default "no statement"
            // text.
            if (value is not string statement
                || string.IsNullOrWhiteSpace(statement))
            {
                return AppResources.transfer_pin_no_statement;
            }

            return UtilFormatting.IsOGM(statement)
                ? UtilFormatting.FormatOGM(statement)
                : value;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
