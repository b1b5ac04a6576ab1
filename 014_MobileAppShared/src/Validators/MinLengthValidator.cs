/*
 * Flags Entry text that is shorter than a configured minimum. Each text change recomputes the
 * read-only bindable IsValid and tints failing text with the warning colour.
 */
using MobileApp.Shared.Extensions;
using Xamarin.Forms;

namespace MobileApp.Shared.Validators
{
    public class MinLengthValidator : Behavior<Entry>
    {
        public static readonly BindableProperty MinLengthProperty = BindableProperty.Create("MinLength", typeof(int), typeof(MinLengthValidator), 0);

        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(MaxLengthValidator), false);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// MinLength is kept in a bindable property, so bindings can still change it after
        /// construction.
        /// </summary>
        public MinLengthValidator(int minLength)
        {
            MinLength = minLength;
        }

        public int MinLength
        {
            get { return (int)GetValue(MinLengthProperty); }
            set { SetValue(MinLengthProperty, value); }
        }
        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }
        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }
        void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty or null text never sets IsValid to false. With MinLength 3, typing "ab" sets
            // it to false, and clearing the field then leaves it false because neither branch
            // runs. Any text of three or more characters sets it to true. With MinLength 0, empty
            // text counts as valid.
            if ((e.NewTextValue?.Length ?? 0) > 0 && (e.NewTextValue?.Length ?? 0) < MinLength)
            { IsValid = false; }
            else if ((e.NewTextValue?.Length ?? 0) >= MinLength)
            { IsValid = true; }


            //Changes color of typed text to warning red if Entry doesn't pass validation
            ((Entry)sender).TextColor = IsValid ? Color.Default : Settings.Colours.Warning.ToColor();
        }
        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
