using System.Text.RegularExpressions;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// Value Converter to strip the HTML tags  from the string.
    /// </summary>
    public class HtmlToPlainTextConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value, null included, throws instead of returning empty text.
            if (value is string htmlText)
            {
                // Only tags starting with a letter or slash are removed, so a lone "<" followed by
                // a space or digit stays. Entities such as &amp; are not decoded.
                return Regex.Replace(htmlText, @$"<[a-zA-Z/].*?>", string.Empty);
            }
            else
            {
                throw new ApplicationException("Expected the value to be of type 'String'.");
            }
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
