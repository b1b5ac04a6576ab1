using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StackedLabelValue : ContentView
    {
        /// <summary>
        /// Changes to LabelValue that go through this property, such as bindings or SetValue, write
        /// the value into FieldValue; a null value clears the text.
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
        /// This plain auto-property never calls SetValue, so setting LabelValue in code does not
        /// update FieldValue.
        /// </summary>
        public string LabelValue { get; set; }

        protected static void LabelValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var labelValue = bindable as StackedLabelValue;
            labelValue.FieldValue.Text = newValue?.ToString();
        }
    }
}
