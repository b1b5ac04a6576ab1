/*
 * Fills a localized transfer header text with a BeneficiaryHeader's name for screen readers. Any
 * other value, null included, yields an empty string.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Transfer.To;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui value converter used to convert a <see cref="BeneficiaryHeader"/> to an accessibility text.
    /// </summary>
    public class BeneficiaryHeaderDescriptionConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not BeneficiaryHeader beneficiaryHeader)
            {
                return string.Empty;
            }

            // The header name is the only argument, so the resource text may use only placeholder
            // 0.
            return string.Format(AppResources.accessibility_transfer_to_beneficiary_header, beneficiaryHeader.Name);
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
