using MobileApp.Shared.Localization;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter used to convert the statement data type <see cref="RecurringTransferModel"/> to a text if available
    /// or a default text for a complete statement and placeholder replacements.
    /// Textual statements are shown fully and ogms are formatted for readability.
    /// </summary>
    public class AccountDetailActionRecurringTransferDescriptionConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not RecurringTransferModel recurringTransfer)
            {
                // Values of other types pass through unchanged.
                return value;
            }

            // Order matters: statement first, then the creditor name, then a default text. A
            // structured payment reference is reformatted for readability; any other statement is
            // shown as entered.
            if (!string.IsNullOrEmpty(recurringTransfer.Statement))
            {
                return UtilFormatting.IsOGM(recurringTransfer.Statement)
                    ? UtilFormatting.FormatOGM(recurringTransfer.Statement)
                    : recurringTransfer.Statement;
            }

            // TransferCredit is dereferenced without a null check, so the model must always carry
            // it.
            if (!string.IsNullOrEmpty(recurringTransfer.TransferCredit.Name))
            {
                return recurringTransfer.TransferCredit.Name;
            }

            return AppResources.transfer_pin_no_statement;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
