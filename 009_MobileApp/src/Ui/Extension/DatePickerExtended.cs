/*
 * A DatePicker that adds a PickerKind choice, which defaults to Wheels.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class DatePickerExtended : DatePicker
    {
        public PickerKindEnum PickerKind { get; set; } = PickerKindEnum.Wheels;

        /// <summary>
        /// The explicit values make Automatic the enum default (0). The property initializer still
        /// starts each picker at Wheels.
        /// </summary>
        public enum PickerKindEnum
        {
            Automatic = 0,
            Wheels = 1,
            Compact = 2,
            Inline = 3
        }
    }
}
