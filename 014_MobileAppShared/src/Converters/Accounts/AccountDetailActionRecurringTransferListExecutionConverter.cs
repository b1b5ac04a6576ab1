/*
 * Produces the status line of a recurring transfer in the account detail list. While today falls
 * inside the transfer's cancellation window, the line says "paused until" with the end date;
 * otherwise it says "next execution" with the NextExecution date. Both dates are formatted by
 * DateToStringConverter.
 */
using MobileApp.Shared.Converters.Common;
using MobileApp.Shared.Localization;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter used to convert the currently executed <see cref="RecurringTransferModel"/> to a string to show on accounts detail recurring transfers list.
    /// </summary>
    public class AccountDetailActionRecurringTransferListExecutionConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not RecurringTransferModel recurringTransfer)
            {
                return string.Empty;
            }

            // Both bounds are inclusive and compared with DateTime.Today, which is midnight. On
            // the end date itself the transfer still counts as paused, and from the next day on
            // the next execution is shown.
            bool cancellationPeriodApplicable = DateTime.Today >= recurringTransfer.CancellationStartDate && DateTime.Today <= recurringTransfer.CancellationEndDate;

            // One formatter instance serves whichever branch runs. The default execution-date text
            // is passed to it as the converter parameter.
            DateToStringConverter dateConverter = new DateToStringConverter();

            if (cancellationPeriodApplicable)
            {
                // The end date is shown, not the start date, so the user sees when the pause is
                // over.
                object cancellationEndDateString = dateConverter.Convert(recurringTransfer.CancellationEndDate, null, AppResources.transfer_execution_date_default_value, null);
                return $"{AppResources.account_detail_action_recurring_transfer_list_paused_until} {cancellationEndDateString}";
            }

            object executionDateString = dateConverter.Convert(recurringTransfer.NextExecution, null, AppResources.transfer_execution_date_default_value, null);
            return $"{AppResources.account_detail_action_recurring_transfer_list_next_execution} {executionDateString}";
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
