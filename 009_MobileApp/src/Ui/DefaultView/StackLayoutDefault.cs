/*
 * StackLayout with spacing and padding both zero, so children touch.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class StackLayoutDefault : StackLayout
    {
        public StackLayoutDefault()
        {
            Spacing = 0;
            Padding = 0;
        }
    }
}
