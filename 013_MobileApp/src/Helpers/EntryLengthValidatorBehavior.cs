/*
 * Caps an Entry's text length by restoring the previous text whenever a change exceeds MaxLength.
 * The handler is subscribed when the behavior is attached and removed when it is detached.
 */
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry) sender;

            // Text can be null here, for example when it is cleared; null is never too long.
            if (entry.Text != null && entry.Text.Length > MaxLength)
            {
                // The handler is unhooked while the old text is restored so it does not react to
                // its own change. For example, with MaxLength 5, typing a sixth character puts
                // back the five-character text.
                entry.TextChanged -= OnEntryTextChanged;
                entry.Text = e.OldTextValue;
                entry.TextChanged += OnEntryTextChanged;
            }
        }
    }
}
