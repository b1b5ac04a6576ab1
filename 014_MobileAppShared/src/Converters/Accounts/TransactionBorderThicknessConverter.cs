/*
 * Sets the border of a transaction row in a grouped timeline so that the rows of a group stack
 * into one bordered block. Any value other than a Transaction gets no border at all.
 */
using MobileApp.Shared.Models.Accounts.Details.Timeline;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter to convert some data to the border thickness of transactions.
    /// </summary>
    public class TransactionBorderThicknessConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not Transaction transaction)
            {
                return new Thickness(0);
            }

            if (transaction.IsLastInGroup)
            {
                // The last row of a group closes the block with a full border on all four sides.
                return new Thickness(1);
            }
            else
            {
                // The order is left, top, right, bottom. Rows before the last have no bottom edge,
                // so the next row's top edge draws the single line between them.
                return new Thickness(1, 1, 1, 0);
            }
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
