using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui value converter used to convert a <see cref="BeneficiaryModel"/> to an accessibility text.
    /// </summary>
    public class BeneficiaryDescriptionConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not BeneficiaryModel beneficiary)
            {
                return string.Empty;
            }

            // The spaced dot makes screen readers pause between the name and the account number.
            return beneficiary.Name + " . " + beneficiary.BankAccountNumber;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
