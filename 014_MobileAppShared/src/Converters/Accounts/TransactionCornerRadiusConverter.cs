/*
 * Rounds the outer corners of a grouped block of transaction rows. The first row of a group gets
 * rounded top corners and the last row gets rounded bottom corners. Any value other than a
 * Transaction gets square corners.
 */
using MobileApp.Shared.Models.Accounts.Details.Timeline;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter to convert some data to the corner radius of transactions.
    /// </summary>
    public class TransactionCornerRadiusConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not Transaction transaction)
            {
                return new CornerRadius(0);
            }

            // A row that is both first and last, as in a one-item group, gets all four corners at
            // 8. Middle rows keep all four at 0.
            int topLeft = transaction.IsFirstInGroup ? 8 : 0;
            int topRight = transaction.IsFirstInGroup ? 8 : 0;

            int bottomLeft = transaction.IsLastInGroup ? 8 : 0;
            int bottomRight = transaction.IsLastInGroup ? 8 : 0;

            // The constructor order is top-left, top-right, bottom-left, bottom-right, which
            // matches the variables above.
            return new CornerRadius(topLeft, topRight, bottomLeft, bottomRight);
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
