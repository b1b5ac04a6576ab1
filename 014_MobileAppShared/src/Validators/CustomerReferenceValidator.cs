using MobileApp.Shared.Extensions;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace MobileApp.Shared.Validators
{
    public class CustomerReferenceValidator : Behavior<Entry>
    {
        /// <summary>
        /// Optional MC, UC or C prefix in any case, exactly eight digits, then an optional slash
        /// with up to two digits. "c12345678/01" and "12345678/" both pass; "C1234567" does not.
        /// </summary>
        private static readonly Regex CustomerReferenceNumberEnhanced = new Regex("^(?:MC|UC|C)?(\\d{8})(?:/\\d{0,2})?$",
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
        /// Blank or whitespace-only text is always invalid. IsValid is recomputed on every text
        /// change.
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
