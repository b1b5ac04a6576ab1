/*
 * A behaviour attached to an Entry that re-checks the text on every change. It publishes the
 * result as the read-only bindable IsValid and colours the text to match. It subscribes on attach
 * and unsubscribes on detach, so a removed behaviour stops listening.
 */
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using Xamarin.Forms;

namespace MobileApp.Shared.Validators
{
    /// <summary>
    /// Valid when the text is an e-mail address by CommonHelper.IsEmailValid; blank text is
    /// invalid. Invalid text is shown in the warning colour.
    /// </summary>
    public class EmailValidator : Behavior<Entry>
    {
        /// <summary>
        /// The key stays private, so only this behaviour can set IsValid. It starts false and
        /// changes only when the text changes.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(EmailValidator), false);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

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
            // Surrounding spaces are trimmed before the check, so an address with a trailing space
            // still counts as valid.
            IsValid = !string.IsNullOrWhiteSpace(e.NewTextValue) && CommonHelper.IsEmailValid(e.NewTextValue.Trim());

            ((Entry)sender).TextColor = IsValid ? Color.Default : Settings.Colours.Warning.ToColor();
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
