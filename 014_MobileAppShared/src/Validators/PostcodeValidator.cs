using MobileApp.Shared.Extensions;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace MobileApp.Shared.Validators

{
    public class PostcodeValidator : Behavior<Entry>
    {
        /// <summary>
        /// Accepts shapes such as "SW1A 1AA" or "sw1a1aa", plus the literal "GIR 0AA". At most one
        /// space is allowed, and it is optional. Letters not allowed in each position are excluded
        /// by the character classes.
        /// </summary>
        private static readonly Regex CustomerReferenceNumberEnhanced = new Regex(@"^(GIR 0AA|[A-PR-UWYZ]([0-9]{1,2}|([A-HK-Y][0-9]|[A-HK-Y][0-9]([0-9]|[ABEHMNPRV-Y]))|[0-9][A-HJKPS-UW]) {0,1}[0-9][ABD-HJLNP-UW-Z]{2})$",
        RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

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

        /// <summary>
        /// Leading or trailing spaces fail because the pattern is anchored at both ends.
        /// </summary>
        void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            //Would setter ever be reached since that's what is binded to?
            if (string.IsNullOrWhiteSpace(e.NewTextValue) || !(CustomerReferenceNumberEnhanced.IsMatch(e.NewTextValue)))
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
