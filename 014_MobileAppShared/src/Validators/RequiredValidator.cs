/*
 * Colours an Entry's text red unless it is non-empty and between MinLength and MaxLength
 * characters inclusive, which is 1 to 50 by default. It sets no validity property.
 */
using Xamarin.Forms;

namespace MobileApp.Shared.Validators
{
    public class RequiredValidator : Behavior<Entry>
    {
        public int MinLength { get; set; } = 1;
        public int MaxLength { get; set; } = 50;

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }


        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var text = args.NewTextValue;
            // Null or empty text fails even if MinLength is set to 0.
            var isValid = !string.IsNullOrEmpty(text) && text.Length >= MinLength && text.Length <= MaxLength;
            ((Entry)sender).TextColor = isValid ? Color.Default : Color.Red;
        }
    }
}
