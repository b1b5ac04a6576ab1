/*
 * Holds a postal address as five free-text lines plus a postcode. Two addresses are equal when all
 * six values match, ignoring case under the current culture.
 */
using System;
namespace CYVETO.Api.PublicInterface.Models
{
    public class Address : IEquatable<Address>
    {
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string Line4 { get; set; }
        public string Line5 { get; set; }
        public string Postcode { get; set; }

        /// <summary>
        /// Any object that is not an Address, null included, becomes null through the cast and so
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as Address);
        }

        /// <summary>
        /// Two null lines count as equal, but a null line never equals an empty string, so "" and
        /// null differ here.
        /// </summary>
        public bool Equals(Address other)
        {
            return other != null &&
                  string.Equals(other.Line1, this.Line1, StringComparison.CurrentCultureIgnoreCase) &&
                   string.Equals(other.Line2, this.Line2, StringComparison.CurrentCultureIgnoreCase) &&
                    string.Equals(other.Line3, this.Line3, StringComparison.CurrentCultureIgnoreCase) &&
                     string.Equals(other.Line4, this.Line4, StringComparison.CurrentCultureIgnoreCase) &&
                      string.Equals(other.Line5, this.Line5, StringComparison.CurrentCultureIgnoreCase) &&
                       string.Equals(other.Postcode, this.Postcode, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
