using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter used to convert the <see cref="RecurringTransferModel.IsReadOnly"/> to the inverted value.
    /// </summary>
    public class AccountDetailActionRecurringTransferReadOnlyConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The null check is already covered by the type test; any non-model value gives false.
            if (value == null || value is not RecurringTransferModel recurringTransfer)
            {
                return false;
            }

            // Inverted so that a read-only transfer disables editing.
            return !recurringTransfer.IsReadOnly;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
