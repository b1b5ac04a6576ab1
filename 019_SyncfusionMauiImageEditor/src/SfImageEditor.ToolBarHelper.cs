/*
 * Resets a slider for the chosen toolbar type by setting its range and zeroing its value, and
 * finds the toolbar item whose view hosts a given slider, so slider events can be traced back to
 * their item.
 */
using System.Linq;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Controls.Shapes;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.PlatformConfiguration;
using System.ComponentModel.Design;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Sliders;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.ImageEditor
{
    #region toolbar
    internal static partial class ToolbarHelper
    {
        //Region Toolbar

        #region Methods


        internal static void UpdateSliderValue(SfSlider slider, ToolBarType type)
        {
            // Only these three types change the slider; any other type leaves its range and value
            // as they were.
            if (type == ToolBarType.Rotate)
            {
                slider.Value = 0;
                slider.Minimum = -180;
                slider.Maximum = 180;
            }
            else if (type == ToolBarType.Filter)
            {
                // The range is symmetric, so the reset value of 0 sits at its midpoint.
                slider.Minimum = -100;
                slider.Maximum = 100;
                slider.Value = 0;
            }
            else if (type == ToolBarType.Effect)
            {
                // Here 0 is the lowest value, so the slider resets to the bottom of the range.
                slider.Minimum = 0;
                slider.Maximum = 100;
                slider.Value = 0;
            }
        }

        internal static SfToolbarItem? GetSfToolbarItemBySlider(SfImageEditor editor, SfSlider slider)
        {
            // Views that are not SliderToolBarItem become null through the as-cast and are
            // skipped; the first match wins, and null comes back when no item hosts the slider.
            var toolBarItem = editor.SliderToolBarItems.FirstOrDefault(
                i =>
                {
                    var item = i.View as SliderToolBarItem;
                    return (item != null && item.Slider == slider);
                });

            return toolBarItem;
        }
        #endregion

    }
    #endregion
}
