/*
 * Shows initials in a Label. The behavior mirrors the label's BindingContext onto itself, so its
 * FullName property can bind to the same source, and every change of FullName rewrites the label's
 * Text. Attaching subscribes to BindingContextChanged; detaching removes the handler and clears
 * AssociatedObject.
 */
using System;
using Xamarin.Forms;

namespace Application.MobileApp.Behaviors
{
    public class FullNameToInitialsBehavior : Behavior<Label>
    {
        /// <summary>
        /// OneWay with a null default; OnTextChanged runs whenever the value changes, including
        /// when the binding first resolves.
        /// </summary>
        public static readonly BindableProperty FullNameProperty = BindableProperty.Create("FullName", typeof(string), typeof(FullNameToInitialsBehavior), null, BindingMode.OneWay, propertyChanged: OnTextChanged);

        public Label AssociatedObject { get; private set; }
        public string FullName
        {
            get => (string)GetValue(FullNameProperty);
            set => SetValue(FullNameProperty, value);
        }

        protected override void OnAttachedTo(Label bindable)
        {
            base.OnAttachedTo(bindable);
            // This is set before BindingContext is copied, so the FullName change that the binding
            // triggers already finds the label.
            AssociatedObject = bindable;

            if (bindable.BindingContext != null)
            {
                BindingContext = bindable.BindingContext;
            }

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            BindingContext = AssociatedObject.BindingContext;
        }

        protected override void OnDetachingFrom(Label bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (FullNameToInitialsBehavior)bindable;

            // Before attachment, or for null or blank input, the label's Text is left as it was.
            if (behavior.AssociatedObject == null || string.IsNullOrWhiteSpace(behavior.FullName))
            {
                return;
            }

            // Splitting on spaces with empty entries removed always yields at least one word for a
            // non-blank name, so index 0 exists. For example "alpha  beta gamma" gives three words
            // and Text becomes "ab", while "alpha" gives "a".
            var fullName = behavior.FullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            behavior.AssociatedObject.Text = fullName.Length > 1 ? $"{fullName[0].Substring(0, 1)}{fullName[1].Substring(0, 1)}" : fullName[0].Substring(0, 1);
        }
    }
}
