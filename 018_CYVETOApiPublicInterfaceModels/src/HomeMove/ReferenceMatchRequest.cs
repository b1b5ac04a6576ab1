/*
 * Reference-matching request whose required fields depend on the journey type. Validate switches
 * on JourneyType to pick the rules and can yield more than one error.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.Models.BaseModels;
using CYVETO.Api.PublicInterface.Models.HomeMove.Enums;
using CYVETO.Api.PublicInterface.Validation;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ReferenceMatchRequest : IValidatableObject
    {
        [Required]
        public JourneyType JourneyType { get; set; }

        public string CustomerReference { get; set; }

        public string PropertyReference { get; set; }

        public string Surname { get; set; }


        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            switch (JourneyType)
            {
                // Move-in and landlord journeys need only a non-blank PropertyReference, and they
                // ignore the customer reference and surname.
                case JourneyType.MoveIn:
                case JourneyType.Landlord:
                    if (string.IsNullOrWhiteSpace(PropertyReference))
                        yield return new ValidationResult(
                            $"PropertyReference is required for a {nameof(JourneyType)} journey");
                    break;
                case JourneyType.MoveOut:
                    // For move-out, a customer reference is optional. If one is given,
                    // ValidationHelper.IsValidCustomerReference must accept it, and this check
                    // runs before the surname check, so both errors can appear.
                    if (!string.IsNullOrWhiteSpace(CustomerReference)
                        && !ValidationHelper.IsValidCustomerReference(CustomerReference))
                        yield return new ValidationResult("Customer reference is not a valid format");

                    // Surname must be non-blank and at least two characters long. 'Li' passes and
                    // 'L' fails, and whitespace counts toward the length, so ' L' passes.
                    if (string.IsNullOrWhiteSpace(Surname) || Surname.Length < 2)
                        yield return new ValidationResult($"Surname is required for this journey type");
                    break;
                case JourneyType.MoveWithin:
                    // If a customer reference is given, only the surname is checked, and neither
                    // the reference's format nor PropertyReference is tested. Without a customer
                    // reference, a PropertyReference is required instead.
                    if (!string.IsNullOrWhiteSpace(CustomerReference))
                    {
                        if (string.IsNullOrWhiteSpace(Surname) || Surname.Length < 2)
                            yield return new ValidationResult($"Surname is required for this journey type");
                    }
                    else if (string.IsNullOrWhiteSpace(PropertyReference))
                    {
                        yield return new ValidationResult(
                            $"Either a PropertyReference or a CustomerReference is required for a {nameof(JourneyType)} journey");
                    }

                    break;
                default:
                    // Any value outside the four handled journey types reaches this branch and
                    // gets this single error.
                    yield return new ValidationResult("A journey type is required");
                    break;
            }
        }
    }
}
