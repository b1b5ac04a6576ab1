/*
 * Applies for a meter at a property, with customer reference, address, property type, occupants,
 * sprinkler and pool flags, contact info and a confirmation flag. All of these are public fields;
 * only Company is a property.
 */
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    public class MeterApplicationRequest
    {
        [Required]
        public string CustomerReference;

        [Required]
        public Address PropertyAddress;

        [Required]
        public string PropertyType;

        public int Occupants;

        public bool SprinklerOrHosepipeRunning;

        public bool SwimmingPoolOrPond;

        public string ContactInfo;

        public bool Confirmation;

        public Company Company { get; set; }
    }
}
