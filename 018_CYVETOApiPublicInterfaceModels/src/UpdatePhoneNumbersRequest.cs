/*
 * Email and phone-number update requests. The phone request's Validate both checks and tidies its
 * input, dropping blank numbers and making sure one number is primary.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;

namespace CYVETO.Api.PublicInterface.Models
{
    public class UpdateEmailAddressRequest : IValidatableObject
    {
        [Required]
        public string EmailAddress { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (!this.EmailAddress.Contains("@") || !this.EmailAddress.Contains("."))
            {
                yield return new ValidationResult("Email address is an invalid format");
            }

            yield return ValidationResult.Success;
        }
    }

    public class UpdatePhoneNumbersRequest : IValidatableObject
    {
        [Required]
        public IEnumerable<TelephoneNumber> TelephoneNumbers { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Drops entries whose code and number are both blank and stores the result back as a
            // list. Callers therefore see the filtered numbers only after the validation results
            // have been enumerated.
            TelephoneNumbers = TelephoneNumbers?.Where(x => !(string.IsNullOrWhiteSpace(x.Code) && string.IsNullOrWhiteSpace(x.Number))).ToList();

            if (TelephoneNumbers == null || !TelephoneNumbers.Any())
            {
                // When no numbers remain after filtering, validation stops with this single error.
                yield return new ValidationResult("You must have at least one telephone number");
                yield break;
            }

            // If no number is marked primary, the first remaining one becomes primary, which
            // changes the request itself.
            if (!TelephoneNumbers.Any(x => x.IsPrimary))
                TelephoneNumbers.First().IsPrimary = true;
        }
    }
}
