/*
 * Checks an Entry's text against password rules on every change. It exposes the result as the
 * read-only bindable IsValid and tints failing text with the warning colour.
 */
using MobileApp.Shared.Extensions;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace MobileApp.Shared.Validators
{
    public class PasswordValidator : Behavior<Entry>
    {
        //Regex used for validation patterns
        static Regex AtLeastOneNumber = new Regex(@"(?=.*\d)");
        /// <summary>
        /// These lookaheads only test that a lowercase and an uppercase ASCII letter each appear
        /// somewhere in the text. IsMatch succeeds without needing to consume anything.
        /// </summary>
        static Regex HasUpperAndLowerCase = new Regex(@"(?=.*[a-z])(?=.*[A-Z])");
        /// <summary>
        /// The accepted special characters are exactly # ? ! @ $ % ^ &amp; * and hyphen, so an
        /// underscore or a period does not count.
        /// </summary>
        static Regex AtLeastOneSpecialChar = new Regex(@"(?=.*?[#?!@$%^&*-])");

        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(MaxLengthValidator), false);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }

        public bool IsValid
        {
            //Would getter ever be reached since that's what is binded to?
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text fails immediately, which also stops the Length and Contains calls below
            // from throwing.
            if (e.NewTextValue == null)
            {
                IsValid = false;
                ((Entry)sender).TextColor = Settings.Colours.Warning.ToColor();
                return;
            }
            // The length bounds are inclusive: 8 to 20 characters.
            var isCorrectLength = e.NewTextValue.Length >= 8 && e.NewTextValue.Length <= 20;
            var hasAtLeastOneDigit = AtLeastOneNumber.IsMatch(e.NewTextValue);
            var hasUpperAndLowerCase = HasUpperAndLowerCase.IsMatch(e.NewTextValue);
            // Only the space character is rejected, so a tab passes this check.
            var doesNotContainSpaces = !e.NewTextValue.Contains(" ");
            // For example, "Abcdef1!" passes every rule. "Abcdefg1" fails only the
            // special-character rule, and "abcdef1!" fails the upper-and-lowercase rule.
            var containsAtLeastOneSpecialChar = AtLeastOneSpecialChar.IsMatch(e.NewTextValue);

            //Would setter ever be reached since that's what is binded to?
            if (string.IsNullOrWhiteSpace(e.NewTextValue) || !isCorrectLength || !hasAtLeastOneDigit || !hasUpperAndLowerCase || !doesNotContainSpaces || !containsAtLeastOneSpecialChar )
                IsValid = false;
            else
                IsValid = true;

            //Changes color of typed text to warning red if Entry doesn't pass validation
            ((Entry)sender).TextColor = IsValid ? Color.Default : Settings.Colours.Warning.ToColor();
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
