/*
 * Account registration request. Attributes check each field, and a Validate method adds a basic
 * email check on top.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;
using CYVETO.Api.PublicInterface.Interfaces;

namespace CYVETO.Api.PublicInterface.Models
{
    public class RegisterAccountRequest : IValidateRequest, IValidatableObject
    {
        /// <summary>
        /// Username is checked with the customer reference attribute.
        /// </summary>
        [CustomerReference(false)]
        public string Username { get; set; }

        [Required, MinLength(2)]
        public string Surname { get; set; }

        [Postcode]
        public string Postcode { get; set; }

        [EmailAddress]
        public string Email { get; set; }

        [Required]
        public string PhoneNumber { get; set; }

        public bool PaperlessBilling { get; set; }

        public bool ClientWillHandlePaperlessBilling { get; set; }

        [Password]
        public string Password { get; set; }

        public ValidationMode ValidationMode { get; set; }

        public bool OverrideWarnings { get; set; }

        public string Company { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Fails when Email is blank or has no '@', so 'user.example.com' fails and 'a@b'
            // passes. This check runs alongside the EmailAddress attribute, which lets null
            // through.
            if (string.IsNullOrWhiteSpace(Email) || !Email.Contains("@"))
                yield return new ValidationResult("Invalid email");

            // ValidationResult.Success is null, so this trailing entry reports no error.
            yield return ValidationResult.Success;
        }
    }
}
