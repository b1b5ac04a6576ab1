using System.Text.RegularExpressions;
using CYVETO.Api.PublicInterface.CustomDataAnnotations;

// Kept in its own namespace: beside System.ComponentModel.DataAnnotations in the same file an
// EmailAddressAttribute under CYVETO.Api.PublicInterface.CustomDataAnnotations would be ambiguous.
namespace CYVETO.Api.PublicInterface.Models.CustomDataAnnotations
{
    /// <summary>
    /// Optional; when given, one '@' with text before it and a dotted domain after it.
    /// </summary>
    public class EmailAddressAttribute : TextRuleAttribute
    {
        public EmailAddressAttribute() : base(false, "The {0} field is not a valid e-mail address.") { }

        protected override bool IsValidText(string value) => Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }
}
