using MobileApp.Shared.Extensions;
using Xamarin.Forms;

namespace MobileApp.Shared.Validators
{
    /// <summary>
    /// Keeps the entry to at most MaxLength characters: longer text is cut back to MaxLength.
    /// IsValid is false only for blank text. MaxLength 0 means no limit.
    /// </summary>
    public class MaxLengthValidator : Behavior<Entry>
    {
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create("MaxLength", typeof(int), typeof(MaxLengthValidator), 0);

        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(MaxLengthValidator), false);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }

        void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var text = e.NewTextValue ?? "";
            if (MaxLength > 0 && text.Length > MaxLength)
            {
                // Setting Text raises TextChanged again with the shortened text.
                entry.Text = text.Substring(0, MaxLength);
                return;
            }

            IsValid = !string.IsNullOrWhiteSpace(text);
            entry.TextColor = IsValid ? Color.Default : Settings.Colours.Warning.ToColor();
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
