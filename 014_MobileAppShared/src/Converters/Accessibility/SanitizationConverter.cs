namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui value converter used to remove the registered sign from texts.
    /// </summary>
    public class SanitizationConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            if (value is null)
            {
                return null;
            }

            // Removes the registered sign so screen readers don't read it aloud; any other value
            // is converted to its string form first.
            return value.ToString()?.Replace("®", string.Empty);
        }

        /// <inheritdoc/>
        public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
