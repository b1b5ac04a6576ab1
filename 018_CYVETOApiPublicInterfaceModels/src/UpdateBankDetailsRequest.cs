/*
 * Bank-detail update request. Attributes check the fields, and a Validate method also tests the
 * sort code with CanParseToSortCode.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;
using CYVETO.Api.PublicInterface.Extensions;

namespace CYVETO.Api.PublicInterface.Models
{
    public class UpdateBankDetailsRequest : IValidatableObject
    {
        [Required]
        public string AccountHolderName { get; set; }

        [SortCode]
        public string SortCode { get; set; }

        [AccountNumber]
        public string AccountNumber { get; set; }

        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ContractId { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // If CanParseToSortCode returns false, this adds an error whose message names the
            // '00-00-00' form. The SortCode attribute is applied separately from this check.
            if (!SortCode.CanParseToSortCode())
                yield return new ValidationResult("SortCode must be in format '00-00-00'");

            // ValidationResult.Success is null, so this entry adds no error.
            yield return ValidationResult.Success;
        }
    }
}
