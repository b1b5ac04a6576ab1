/*
 * Label subclass styled directly rather than wrapped, using the page text color, the
 * platform-adjusted text size and the text font family; the background is left unset.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class LabelDefault : Label
    {
        public LabelDefault(DesignStylePage designStylePage)
        {
            TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor);
            FontSize = DesignStyleHelper.TextSizePlatform(designStylePage.Text.TextSize, typeof(Label));
            
            this.ApplyFontFamily(designStylePage.Text.Font);
        }
    }
}
