// Stand-in for Syncfusion.Xamarin.Buttons (assembly Syncfusion.Buttons.XForms): the toggle button base, with the members its callers use.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class ToggleButton : ContentView
    {
        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(ToggleButton), null);

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
    }
}
