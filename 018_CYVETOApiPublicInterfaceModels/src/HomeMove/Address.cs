/*
 * Postal address with a required postcode and an attribute-checked house number. The other lines
 * are free text.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class Address : IValidatableObject
    {
        [HouseNo]
        public string HouseNo { get; set; }

        public string HouseName { get; set; }

        public string Locality { get; set; }

        public string Street { get; set; }

        public string Town { get; set; }

        [Required]
        public string Postcode { get; set; }

        /// <summary>
        /// Yields no results, so object-level validation adds nothing beyond the attributes.
        /// Subclasses inherit this behaviour because the method is not virtual.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
