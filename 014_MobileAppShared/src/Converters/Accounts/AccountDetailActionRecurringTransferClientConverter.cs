using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter used to convert the client/payer data type <see cref="TransferClientModel"/> to a text if available.
    /// </summary>
    public class AccountDetailActionRecurringTransferClientConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not TransferClientModel transferClient)
            {
                // Non-client values are passed through unchanged, so a plain string bound here
                // still displays.
                return value;
            }

            // The name wins when present; an empty or null name falls back to the account number,
            // which may itself be empty.
            if (!string.IsNullOrEmpty(transferClient.Name))
            {
                return transferClient.Name;
            }

            return transferClient.BankAccountNumber;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
