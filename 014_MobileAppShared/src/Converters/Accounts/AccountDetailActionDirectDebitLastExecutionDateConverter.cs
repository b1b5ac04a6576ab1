/*
 * Produces the date line of a direct debit in the account detail list. If LastExecutionDate equals
 * MauiConst.Basedate, it returns the "no last execution" text. Otherwise it chooses between the
 * last execution date and the refusal date based on RefusalStatus, formats that date through
 * DateTimeToStringConverter, and puts the matching label in front of it.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.Converters.Common;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter used to convert the <see cref="DirectDebitModel.LastExecutionDate"/> to a string to show on accounts detail direct debits list.
    /// </summary>
    public class AccountDetailActionDirectDebitLastExecutionDateConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not DirectDebitModel directDebit)
            {
                return string.Empty;
            }

            // This check runs before the refusal status is read. A refused debit whose
            // LastExecutionDate equals Basedate therefore still shows the "no last execution"
            // text.
            if (directDebit.LastExecutionDate == MauiConst.Basedate)
            {
                return AppResources.account_detail_action_direct_debit_list_no_last_execution;
            }

            // Status None selects LastExecutionDate, and any other status selects
            // LastRefusalUpdateDate. The same condition picks the label below, so the date and the
            // label always match.
            object date = new DateTimeToStringConverter().Convert(
                directDebit.RefusalStatus == DirectDebitRefusalStatus.None ? directDebit.LastExecutionDate : directDebit.LastRefusalUpdateDate, null, null, null);

            return directDebit.RefusalStatus == DirectDebitRefusalStatus.None
                ? $"{AppResources.account_detail_action_direct_debit_list_last_execution} {date}"
                : $"{AppResources.account_detail_action_direct_debit_list_refused_since} {date}";
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
