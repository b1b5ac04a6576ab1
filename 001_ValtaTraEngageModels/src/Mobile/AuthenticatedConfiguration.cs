/*
 * Holds the settings given to a signed-in mobile client: contact details, service request types,
 * per-provider payment settings, locale choices and a currency format string.
 */
using ValtaTra.Engage.Models.Mobile.ClientSpecificConfiguration;

namespace ValtaTra.Engage.Models.Mobile
{
    public class AuthenticatedConfiguration
    {
        public ContactUsDetails ContactUsDetails { get; set; }
        public Lookup ServiceRequestTypes { get; set; }
        public ClientSpecificConfiguration.Payments Payments { get; set; }
        public LocaleConfiguration Locale { get; set; }
        public string CurrencyFormat { get; set; }
        
        /// <summary>
        /// Nested type holding language and culture options as Lookup values, plus a country
        /// string.
        /// </summary>
        public class LocaleConfiguration
        {
            public Lookup Languages { get; set; }
            public Lookup Cultures { get; set; }
            public string Country { get; set; }
        }
    }
}
