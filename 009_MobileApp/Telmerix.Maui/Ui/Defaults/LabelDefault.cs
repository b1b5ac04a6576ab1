using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Defaults
{
    /// <summary>
    /// Label in the text style of the page's design (colour, size, font), as the Xamarin.Forms generation's
    /// DefaultView.LabelDefault.
    /// </summary>
    public class LabelDefault : Label
    {
        public LabelDefault(DesignStylePage designStylePage)
        {
            TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor);
            FontSize = DesignStyleHelper.TextSizePlatform(designStylePage.Text.TextSize, typeof(Label));
            UiHelper.ApplyFontFamily(this, designStylePage.Text.Font);
        }
    }
}
