// Stands in for the Syncfusion.Maui.Buttons package: the radio button and check box, as MAUI's own controls.
namespace Syncfusion.Maui.Buttons
{
    public class SfRadioButton : Microsoft.Maui.Controls.RadioButton
    {
    }

    public class SfCheckBox : Microsoft.Maui.Controls.ContentView
    {
        public static readonly Microsoft.Maui.Controls.BindableProperty FontFamilyProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfCheckBox), null);

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }
    }
}
