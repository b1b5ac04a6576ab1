/*
 * Two validation behaviors that keep a bindable IsValid flag in step with the control they are
 * attached to. The first re-evaluates on every text change, the second on every picker selection
 * change. Each unsubscribes in OnDetachingFrom, so a detached behavior is no longer called.
 * IsValid starts false and changes only when the first event arrives, so a control that already
 * holds a value stays invalid until it is edited.
 */
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>Valid while the entry or editor it is attached to holds some text (blanks are no text).</summary>
    public class RequiredValidationBehavior : Behavior<InputView>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(RequiredValidationBehavior), false);

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        protected override void OnAttachedTo(InputView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text and whitespace-only text such as "   " both give false.
            IsValid = !string.IsNullOrWhiteSpace(e.NewTextValue);
        }
    }

    /// <summary>Valid while the picker it is attached to has a real item chosen (not the empty "choose" entry).</summary>
    public class PickerBehavior : Behavior<Picker>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(PickerBehavior), false);

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        protected override void OnAttachedTo(Picker bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        protected override void OnDetachingFrom(Picker bindable)
        {
            bindable.SelectedIndexChanged -= OnSelectedIndexChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Reads SelectedItem from the sender and leaves the decision about what counts as
            // chosen to HasSelectedItemConverter.IsChosen.
            IsValid = HasSelectedItemConverter.IsChosen(((Picker)sender).SelectedItem);
        }
    }
}
