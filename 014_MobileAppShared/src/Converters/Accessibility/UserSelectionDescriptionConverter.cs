using MobileApp.Shared.Localization;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui value converter used to convert a <see cref="LoginUser"/> to an accessibility text.
    /// </summary>
    public class UserSelectionDescriptionConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not LoginUser bankAccount)
            {
                return string.Empty;
            }

            // The resource text needs placeholder 0 for the user name.
            return string.Format(AppResources.accessibility_user_selection_description, bankAccount.Name);
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
