/*
 * A ContentView whose inner stack layout gets a height tied to the layout helper's vertical
 * multiplier.
 */
using MobileApp.Shared.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerticalSpacer : ContentView
    {
        public VerticalSpacer()
        {
            // This must run first, because stackLayout is created by the XAML before its height
            // can be set.
            InitializeComponent();

            // Multiplying magic number by vertical multiplier.
            stackLayout.HeightRequest = LayoutHelper.VerticalMultiplierZeroBased * 3;
        }
    }
}
