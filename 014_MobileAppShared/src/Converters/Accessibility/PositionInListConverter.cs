using System.Collections;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui multi value converter used to convert data to a tuple of the position in a list and the amount of items of a collection.
    /// </summary>
    public class PositionInListConverter : IMultiValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects the collection first and the item last; missing input defaults to position 1
            // of 1.
            if (values.FirstOrDefault() is not IEnumerable collection
                || values.LastOrDefault() is not object item)
            {
                return Tuple.Create(1, 1);
            }

            List<object?> list = collection.Cast<object?>().ToList();

            // An item not in the list has index -1, giving position 0, so callers see 0 for items
            // that are absent.
            int position = list.IndexOf(item);
            int count = list.Count;

            return Tuple.Create(position + 1, count);
        }

        /// <inheritdoc/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
