/*
 * Returns true only when the bound frequency equals the frequency given as the converter
 * parameter. It lets a view show the element that belongs to one chosen frequency.
 */
using DrameLix.Converters;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter to determine what frequency was set on a recurring transfer.
    /// </summary>
    public class AccountDetailActionRecurringTransferFrequencyToVisibilityConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both values must be real RecurringTransferFrequency values. A parameter written as
            // plain text in markup arrives as a string, fails this check, and yields false.
            if (value is not RecurringTransferFrequency currentFrequency
                || parameter is not RecurringTransferFrequency frequency)
            {
                return false;
            }

            return currentFrequency == frequency;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
