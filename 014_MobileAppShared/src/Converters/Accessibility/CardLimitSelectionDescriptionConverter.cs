/*
 * Builds the screen-reader text for one selectable card limit by handing four ordered parts to the
 * shared string concatenation converter. When the value is not a CardLimit, it returns an empty
 * string instead.
 */
using MobileApp.Shared.Converters.Common;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Card;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui value converter used to convert a <see cref="CardLimit"/> to an accessibility text.
    /// </summary>
    public class CardLimitSelectionDescriptionConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not CardLimit cardLimit)
            {
                return string.Empty;
            }

            // Selection decides two slots that exclude each other. A selected limit gets the
            // "selected" prefix and no double-tap hint, and an unselected limit gets the reverse.
            // The inactive slot stays an empty string, so the list always has four entries.
            return new StringConcatenateMultiValueConverter().Convert(
                [
                    cardLimit.IsSelected ? AppResources.accessibility_general_selected : string.Empty,
                    cardLimit.Text,
                    cardLimit.Limit.LimitsWarning,
                    cardLimit.IsSelected ? string.Empty : AppResources.accessibility_double_tap,
                ],
                null,
                null,
                null);
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
