using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using CYVETO.Api.PublicInterface.Extensions;
using CYVETO.Api.PublicInterface.Validation;

namespace CYVETO.Api.PublicInterface.CustomDataAnnotations
{
    /// <summary>
    /// Shared rule of the text attributes below: a blank value passes unless the value is required;
    /// any other value must pass IsValidText.
    /// </summary>
    public abstract class TextRuleAttribute : ValidationAttribute
    {
        protected TextRuleAttribute(bool isRequired, string errorMessage) : base(errorMessage)
        {
            IsRequired = isRequired;
        }

        protected bool IsRequired { get; set; }

        public override bool IsValid(object value)
        {
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
                return !IsRequired;

            return IsValidText(text.Trim());
        }

        protected abstract bool IsValidText(string value);
    }

    /// <summary>
    /// Eight digits (see ValidationHelper); required only when constructed with true.
    /// </summary>
    public class CustomerReferenceAttribute : TextRuleAttribute
    {
        public CustomerReferenceAttribute(bool isRequired) : base(isRequired, "The {0} field is not a valid customer reference.") { }

        protected override bool IsValidText(string value) => ValidationHelper.IsValidCustomerReference(value);
    }

    /// <summary>
    /// Letters and digits only; required only when constructed with true.
    /// </summary>
    public class PropertyReferenceAttribute : TextRuleAttribute
    {
        public PropertyReferenceAttribute(bool isRequired) : base(isRequired, "The {0} field is not a valid property reference.") { }

        protected override bool IsValidText(string value) => Regex.IsMatch(value, "^[A-Za-z0-9]+$");
    }

    /// <summary>
    /// Optional; when given, letters and digits only.
    /// </summary>
    public class MeterReferenceAttribute : TextRuleAttribute
    {
        public MeterReferenceAttribute() : base(false, "The {0} field is not a valid meter reference.") { }

        protected override bool IsValidText(string value) => Regex.IsMatch(value, "^[A-Za-z0-9]+$");
    }

    /// <summary>
    /// Optional; when given, a whole number of at most five digits (as MeterReadRequest's range).
    /// </summary>
    public class MeterReadingAttribute : TextRuleAttribute
    {
        public MeterReadingAttribute() : base(false, "The {0} field must be a number of up to 5 digits.") { }

        protected override bool IsValidText(string value) => Regex.IsMatch(value, @"^\d{1,5}$");
    }

    /// <summary>
    /// Optional; when given, a number with at most one letter after it, e.g. "12" or "12A".
    /// </summary>
    public class HouseNoAttribute : TextRuleAttribute
    {
        public HouseNoAttribute() : base(false, "The {0} field is not a valid house number.") { }

        protected override bool IsValidText(string value) => Regex.IsMatch(value, @"^\d+ ?[A-Za-z]?$");
    }

    /// <summary>
    /// Digits only; a blank value is left to [Required].
    /// </summary>
    public class NumericOnlyAttribute : TextRuleAttribute
    {
        public NumericOnlyAttribute(string errorMessage) : base(false, errorMessage) { }

        protected override bool IsValidText(string value) => Regex.IsMatch(value, @"^\d+$");
    }

    /// <summary>
    /// Required: 8 to 20 characters with a digit, an upper and a lower case letter, one of
    /// # ? ! @ $ % ^ &amp; * - and no space (the app's password rule).
    /// </summary>
    public class PasswordAttribute : ValidationAttribute
    {
        public PasswordAttribute() : base("The {0} field must be 8 to 20 characters with a digit, an upper and a lower case letter and a special character, and no spaces.") { }

        public override bool IsValid(object value)
        {
            var text = value as string;
            return !string.IsNullOrWhiteSpace(text) && text.Length >= 8 && text.Length <= 20 && !text.Contains(" ") &&
                   Regex.IsMatch(text, @"\d") && Regex.IsMatch(text, "[a-z]") && Regex.IsMatch(text, "[A-Z]") &&
                   Regex.IsMatch(text, "[#?!@$%^&*-]");
        }
    }

    /// <summary>
    /// Required: a UK postcode such as "SW1A 1AA" or "sw1a1aa" (the app's postcode rule).
    /// </summary>
    public class PostcodeAttribute : TextRuleAttribute
    {
        private static readonly Regex PostcodeRegex = new Regex(@"^(GIR 0AA|[A-PR-UWYZ]([0-9]{1,2}|([A-HK-Y][0-9]|[A-HK-Y][0-9]([0-9]|[ABEHMNPRV-Y]))|[0-9][A-HJKPS-UW]) {0,1}[0-9][ABD-HJLNP-UW-Z]{2})$",
            RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        public PostcodeAttribute() : base(true, "The {0} field is not a valid postcode.") { }

        protected override bool IsValidText(string value) => PostcodeRegex.IsMatch(value);
    }

    /// <summary>
    /// A UK telephone number: 10 or 11 digits, spaces ignored. Blank passes only when IsOptional.
    /// </summary>
    public class PhoneNumberAttribute : TextRuleAttribute
    {
        public PhoneNumberAttribute() : base(true, "The {0} field is not a valid telephone number.") { }

        public bool IsOptional
        {
            get { return !IsRequired; }
            set { IsRequired = !value; }
        }

        protected override bool IsValidText(string value) => Regex.IsMatch(value.Replace(" ", ""), @"^\d{10,11}$");
    }

    /// <summary>
    /// Required: eight digits.
    /// </summary>
    public class AccountNumberAttribute : TextRuleAttribute
    {
        public AccountNumberAttribute() : base(true, "The {0} field must be an 8 digit account number.") { }

        protected override bool IsValidText(string value) => Regex.IsMatch(value, @"^\d{8}$");
    }

    /// <summary>
    /// Required: six digits, optionally split by '-' or spaces, e.g. "00-00-00".
    /// </summary>
    public class SortCodeAttribute : TextRuleAttribute
    {
        public SortCodeAttribute() : base(true, "The {0} field must be a sort code such as 00-00-00.") { }

        protected override bool IsValidText(string value) => value.CanParseToSortCode();
    }

    /// <summary>
    /// [Required] cannot fail on a DateTime, so this rejects the unset value (DateTime.MinValue).
    /// </summary>
    public class RequiredDateAttribute : ValidationAttribute
    {
        public RequiredDateAttribute() : base("The {0} field is required.") { }

        public override bool IsValid(object value) => value is DateTime date && date != default(DateTime);
    }

    /// <summary>
    /// Optional; when given, a date before today.
    /// </summary>
    public class DateOfBirthAttribute : ValidationAttribute
    {
        public DateOfBirthAttribute() : base("The {0} field must be a date in the past.") { }

        public override bool IsValid(object value) => !(value is DateTime date) || date.Date < DateTime.Today;
    }
}
