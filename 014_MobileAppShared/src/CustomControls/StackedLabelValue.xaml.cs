/*
 * Shows a caption and a value using the FieldLabel and FieldValue views declared in the markup.
 * The caption is a plain property over FieldLabel.Text and holds no bindable state. The value is
 * stored in a bindable property whose change callback copies it into FieldValue.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StackedLabelValue : ContentView
    {
        /// <summary>
        /// Binds two-way by default, so a binding on LabelValue can write changes back to its
        /// source.
        /// </summary>
        public static readonly BindableProperty LabelValueProperty = BindableProperty.Create(
            "LabelValue", typeof(string), typeof(StackedLabelValue), defaultBindingMode: BindingMode.TwoWay, propertyChanged: LabelValuePropertyChanged);

        public StackedLabelValue()
        {
            InitializeComponent();
        }
        
        public string Label
        {
            set { FieldLabel.Text = value; }
            get { return FieldLabel.Text; }
        }

        /// <summary>
        /// This property goes through SetValue, so setting LabelValue in code also
        /// updates FieldValue.
        /// </summary>
        public string LabelValue
        {
            get { return (string)GetValue(LabelValueProperty); }
            set { SetValue(LabelValueProperty, value); }
        }

        protected static void LabelValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var labelValue = bindable as StackedLabelValue;
            // Runs only when the stored value actually changes; a null value sets the text to
            // null.
            labelValue.FieldValue.Text = newValue?.ToString();
        }
    }
}
