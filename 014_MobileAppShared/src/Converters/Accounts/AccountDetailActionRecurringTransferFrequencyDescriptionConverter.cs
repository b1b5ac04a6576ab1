/*
 * Turns a recurring transfer frequency and its count into a readable text. The binding must supply
 * exactly two values, in order: the RecurringTransferFrequency, then an int count. Any other
 * shape, a non-int count, or a count of zero or less yields an empty string.
 */
using MobileApp.Shared.Localization;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter used to convert values of type <see cref="RecurringTransferFrequency"/> and int to a user friendly text.
    /// </summary>
    public class AccountDetailActionRecurringTransferFrequencyDescriptionConverter : IMultiValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The count must be positive even for frequencies that never display it. For example,
            // Weekly with 0 returns an empty string, while Weekly with 5 returns the plain weekly
            // text and ignores the 5. A count boxed as long or short does not match int and is
            // rejected.
            if (values.Length != 2
                || values[0] is not RecurringTransferFrequency frequency
                || values[1] is not int frequencyValue
                || frequencyValue <= 0)
            {
                return string.Empty;
            }

            switch (frequency)
            {
                case RecurringTransferFrequency.Daily:
                    return AppResources.account_detail_action_recurring_transfer_frequency_daily;
                case RecurringTransferFrequency.Weekly:
                    return AppResources.account_detail_action_recurring_transfer_frequency_weekly;
                case RecurringTransferFrequency.Monthly:
                    return AppResources.account_detail_action_recurring_transfer_frequency_monthly;
                case RecurringTransferFrequency.Yearly:
                    return AppResources.account_detail_action_recurring_transfer_frequency_yearly;
                // Only the "every x" variants insert the count into the resource text, e.g. 3 with
                // EveryAmountOfWeeks fills the placeholder with 3.
                case RecurringTransferFrequency.EveryAmountOfWeeks:
                    return string.Format(AppResources.account_detail_action_recurring_transfer_frequency_every_x_weeks, frequencyValue);
                case RecurringTransferFrequency.EveryAmountOfMonths:
                    return string.Format(AppResources.account_detail_action_recurring_transfer_frequency_every_x_months, frequencyValue);
                // Frequencies not listed above have no text of their own and also produce an empty
                // string.
                default:
                    return string.Empty;
            }
        }

        /// <inheritdoc/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
