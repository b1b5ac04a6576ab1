/*
 * A TimePicker subclass that adds nothing, so it works like TimePicker.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class TimePickerExtended : TimePicker
    {
        public TimePickerExtended()
        {
        }
    }
}
