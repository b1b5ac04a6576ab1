/*
 * Maps a boolean selection state to the agreed or disagreed accessibility text, looking up both
 * resource keys by name.
 */
using MobileApp.Shared.Localization;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// Converter used by accessibility for translating the register flows disagree/agree labels.
    /// </summary>
    public class IsSelectedToAccessibilityDescriptionConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed bool matches this check. Null or any other type falls through to the
            // exception below, so the binding must always supply a boolean.
            if (value is bool isSelected)
            {
                // The strings are fetched through ResourceManager by key name rather than through
                // typed properties, so renaming either resource entry would not show up at compile
                // time.
                return isSelected ? AppResources.ResourceManager.GetString("accessibility_register_flow_accessibility_selection_agreed")
                    : AppResources.ResourceManager.GetString("accessibility_register_flow_accessibility_selection_disagreed");
            }

            throw new ApplicationException("Value should be of type boolean.");
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
