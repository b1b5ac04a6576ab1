/*
 * SwitchExtended whose text color comes from the page's text style; nothing else is set.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Extension;

namespace MobileApp.Ui.DefaultView
{
    public class SwitchExtendedDefault : SwitchExtended
    {
        public SwitchExtendedDefault(DesignStylePage designStylePage)
        {
            TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor);
        }
    }
}
