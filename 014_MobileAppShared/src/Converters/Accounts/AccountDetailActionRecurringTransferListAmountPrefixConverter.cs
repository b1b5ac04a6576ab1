using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter used to convert the type <see cref="RecurringTransferAmount"/> to the a string to prefix a currency with on the recurring transfer list.
    /// </summary>
    public class AccountDetailActionRecurringTransferListAmountPrefixConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only AmountAbove gets a prefix, marking the amount as a lower bound; every other amount
            // type, and any non-enum value, gets nothing.
            if (value is not RecurringTransferAmount transferAmount)
            {
                return string.Empty;
            }

            if (transferAmount == RecurringTransferAmount.AmountAbove)
            {
                return "> ";
            }

            return string.Empty;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
