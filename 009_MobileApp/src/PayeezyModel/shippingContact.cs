/*
 * Holds a shipping contact's name, email and postal address fields as they arrive in the device
 * request.
 */
using System;

namespace MobileApp.PayeezyModel
{
    public class shippingContact
    {
        /// <summary>
        /// An array, so a multi-line street address keeps one entry per line; it stays null when
        /// nothing is assigned.
        /// </summary>
        public String[] addressLines { get; set; }
        public string administrativeArea { get; set; }
        public string country { get; set; }
        public string countryCode { get; set; }
        public string emailAddress { get; set; }
        public string familyName { get; set; }
        public string givenName { get; set; }
        public string locality { get; set; }
        public string postalCode { get; set; }
        public string subAdministrativeArea { get; set; }
        public string subLocality { get; set; }
    }
}
