using Xamarin.Forms;

namespace MobileApp.Shared.Validators
{
    /// <summary>
    /// Turns the entry text red when it differs from Text. The comparison is ordinal and
    /// case-sensitive.
    /// </summary>
    class CompareValidator : Behavior<Entry>
    {
        public static BindableProperty TextProperty = BindableProperty.Create(propertyName: "Text",
                returnType: typeof(string),
                declaringType: typeof(string),
                defaultValue: "",
                defaultBindingMode: BindingMode.TwoWay);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            base.OnAttachedTo(bindable);
        }

        /// <summary>
        /// Runs only on the entry's own edits, so a later change to Text does not recolour until
        /// the entry is edited again. Two empty values compare equal.
        /// </summary>
        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // could also add in other comparison tests, eg EQUAL, !EQUAL, Greater than etc, 
            // and could also store a property to define if the compare is valid or not
            bool isValid = false;
            // EQUAL
            isValid = (e.NewTextValue == Text);
            ((Entry)sender).TextColor = isValid ? Color.Default : Color.Red;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
