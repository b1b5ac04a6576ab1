using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    /// <summary>
    /// A Switch that adds two bindable colours, a tint colour and a text colour. Both are black by
    /// default, so a switch with neither set uses black for both. As bindable properties they can
    /// be bound and styled, and a change raises PropertyChanged.
    /// </summary>
    public class SwitchExtended : Switch
    {
        public SwitchExtended()
        {
        }

        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create("TintColor", typeof(Color), typeof(SwitchExtended), Color.Black);

        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor", typeof(Color), typeof(SwitchExtended), Color.Black);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
    }
}
