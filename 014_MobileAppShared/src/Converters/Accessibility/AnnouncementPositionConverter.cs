/*
 * Builds a "position of total" accessibility text for one announcement in a list. The first
 * binding value must be the announcement collection and the last must be the current announcement.
 * If the collection or item is missing, or the item is not in the list, the result is an empty
 * string.
 */
using MobileApp.Shared.Localization;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui multi value converter used to convert information about an announcement to an accessibility text.
    /// </summary>
    public class AnnouncementPositionConverter : IMultiValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IEnumerable<AnnouncementModel>? announcements = values.FirstOrDefault() as IEnumerable<AnnouncementModel>;
            if (announcements != null)
            {
                AnnouncementModel currentAnnouncement = values.LastOrDefault() as AnnouncementModel;
                if (currentAnnouncement != null)
                {
                    // The sequence is enumerated once, so the index and the count come from the
                    // same snapshot.
                    List<AnnouncementModel> announcementList = announcements.ToList();
                    // IndexOf uses the model's equality. For example, the third item of five gives
                    // index 2, which is shown as position 3 of 5.
                    int index = announcementList.IndexOf(currentAnnouncement);
                    if (index >= 0)
                    {
                        return string.Format(AppResources.accessibility_announcement_position, (index + 1), announcementList.Count);
                    }
                }
            }

            return string.Empty;
        }

        /// <inheritdoc/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
