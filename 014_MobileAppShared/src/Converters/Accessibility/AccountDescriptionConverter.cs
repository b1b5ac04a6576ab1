/*
 * Builds the screen-reader description of a bank account by filling a localized resource text with
 * its holder name, balance and IBAN. Any value that is not a BankAccountModel, null included,
 * yields an empty string.
 */
using MobileApp.Shared.Localization;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui value converter used to convert a <see cref="BankAccountModel"/> to an accessibility text.
    /// </summary>
    public class AccountDescriptionConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not BankAccountModel bankAccount)
            {
                return string.Empty;
            }

            // The arguments fill placeholders 0, 1 and 2 in this order. No format provider is
            // passed, so the balance is formatted with the thread's current culture rather than
            // the culture argument.
            return string.Format(AppResources.accessibility_account_description, bankAccount.NameHolder, bankAccount.Balance, bankAccount.BankAccountNumberIban);
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
