/*
 * A Xamarin.Forms Button that carries one extra flag, IsTransparent, which stays false unless set.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class ButtonExtended : Button
    {
        public bool IsTransparent { get; set; } = false;
    }
}
