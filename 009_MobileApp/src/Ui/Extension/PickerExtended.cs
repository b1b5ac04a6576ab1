/*
 * A Picker with plain button colour properties and a text size of 12 by default.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class PickerExtended : Picker
    {
        public Color ButtonBackgroundColor { get; set; }

        public Color ButtonTextColor { get; set; }

        public int PickerTextSize { get; set; } = 12;
    }
}
