using MobileApp.Shared.Localization;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui value converter producing an accessibility text for a voiceover helper text when element is/isn't selected.
    /// </summary>
    public class SelectionHelpConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets whether the text values should be inverted.
        /// </summary>
        public bool IsInverted { get; set; }

        /// <summary>
        /// Gets or sets whether the selection is for radio buttons or other singular selection options (yields a different message).
        /// </summary>
        public bool IsRadioSelection { get; set; }

        /// <inheritdoc/>
        public object Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than true, null included, counts as not selected before inversion.
            bool result = value is bool boolValue && boolValue;
            if (IsInverted)
            {
                result = !result;
            }

            if (result)
            {
                string selectedText = AppResources.accessibility_general_selected;

                // Radio options can't be deselected by tapping again, so they get no deselect
                // hint.
                if (!IsRadioSelection)
                {
                    selectedText += $" {AppResources.accessibility_double_tap_to_deselect}";
                }

                return selectedText;
            }
            else
            {
                // Unselected items always get the select hint, radio or not.
                return $"{AppResources.accessibility_general_not_selected} {AppResources.accessibility_double_tap_to_select}";
            }
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
