/*
 * Fills a localized resource text with the name of an AbonnementSelectieInfo to describe a
 * subscription choice to screen readers. Any other value gives an empty string.
 */
using MobileApp.Shared.Localization;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;

namespace MobileApp.Shared.Converters.Accessibility
{
    /// <summary>
    /// A Maui value converter used to convert a <see cref="AbonnementSelectieInfo"/> to an accessibility text.
    /// </summary>
    public class SubscriptionDescriptionConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not AbonnementSelectieInfo bankAccount)
            {
                return string.Empty;
            }

            // NaamAbonnement is the only argument, so it fills placeholder 0 of the resource text.
            return string.Format(AppResources.accessibility_subscription_description, bankAccount.NaamAbonnement);
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
