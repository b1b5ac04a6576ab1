/*
 * Declares a Xamarin.Forms view with no members beyond a parameterless constructor.
 */
using Xamarin.Forms;

namespace ToolTipSample.Controls
{
    public class ToolTipView : View
    {
        public ToolTipView()
        {
        }
    }
}
