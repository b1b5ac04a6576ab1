/*
 * Checks the entry validators by attaching each one as a behaviour to a bare Entry and setting
 * Text. That change makes the behaviour judge the text and colour the entry. The checks cover the
 * judgement, the warning colour, cutting text to a maximum length and an entry cleared to null.
 */
using MobileApp.Shared;
using MobileApp.Shared.Validators;
using Xamarin.Forms;
using Xunit;

namespace Cyveto.Tests
{
    /// <summary>
    /// The entry validators of sign-in, registration, password reset, enquiry and meter reading.
    /// </summary>
    public class ValidatorTests
    {
        public ValidatorTests() => TestApp.Start();

        /// <summary>
        /// Rows: a reference is eight digits or "uc" plus digits and "/01", and seven digits fail.
        /// A postcode with two spaces fails. A password needs an upper-case letter and no space. An
        /// email needs a dot in its domain. Three characters is the lowest length that passes
        /// MinLengthValidator(3).
        /// </summary>
        [Theory]
        [InlineData("reference", "12345678", true)]
        [InlineData("reference", "uc12345678/01", true)]
        [InlineData("reference", "1234567", false)]
        [InlineData("postcode", "SW1A 1AA", true)]
        [InlineData("postcode", "SW1A  1AA", false)]
        [InlineData("password", "Abcdef1!", true)]
        [InlineData("password", "abcdef1!", false)]
        [InlineData("password", "Abc def1!", false)]
        [InlineData("email", "ana@example.org", true)]
        [InlineData("email", "ana@example", false)]
        [InlineData("minlength", "ab", false)]
        [InlineData("minlength", "abc", true)]
        public void Validator_judges_the_text_and_colours_invalid_text(string validator, string text, bool valid)
        {
            // Any name not listed, here "minlength", gets a MinLengthValidator of three
            // characters.
            Behavior behavior = validator switch
            {
                "reference" => new CustomerReferenceValidator(),
                "postcode" => new PostcodeValidator(),
                "password" => new PasswordValidator(),
                "email" => new EmailValidator(),
                _ => new MinLengthValidator(3)
            };
            var entry = new Entry();
            entry.Behaviors.Add(behavior);

            entry.Text = text;

            // dynamic is used because IsValid is not on the Behavior base type, and each validator
            // is read through its own type.
            Assert.Equal(valid, (bool)((dynamic)behavior).IsValid);
            // Valid text keeps the default colour. Invalid text turns the warning colour from
            // Settings.Colours.Warning.
            Assert.Equal(valid ? Color.Default : Color.FromHex(Settings.Colours.Warning), entry.TextColor);
        }

        [Fact]
        public void MaxLengthValidator_cuts_a_meter_reading_to_its_length()
        {
            var validator = new MaxLengthValidator { MaxLength = 5 };
            var entry = new Entry();
            entry.Behaviors.Add(validator);

            // Six digits put in a five-digit field are cut to the first five, and the shorter text
            // then counts as valid.
            entry.Text = "123456";

            Assert.Equal("12345", entry.Text);
            Assert.True(validator.IsValid);
        }

        [Theory]
        [InlineData("password")]
        [InlineData("minlength")]
        public void Validator_takes_an_entry_cleared_to_null(string validator)
        {
            var entry = new Entry { Text = "ab" };
            entry.Behaviors.Add(validator == "password" ? new PasswordValidator() : new MinLengthValidator(3));

            // Clearing the text to null must go through without an error and leave Text null, for
            // validators that look at the text's length or characters.
            entry.Text = null;

            Assert.Null(entry.Text);
        }
    }
}
