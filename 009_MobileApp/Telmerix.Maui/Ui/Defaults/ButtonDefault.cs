using MobileApp.Common.ApiContainer;
using MobileApp.Specific.Ui;

namespace MobileApp.Ui.Defaults
{
    /// <summary>
    /// Button in the button style of the page's design (text and background colours, size, font, height), as
    /// the Xamarin.Forms generation's DefaultView.ButtonViewDefault gives its button.
    /// </summary>
    public class ButtonDefault : Button
    {
        public ButtonDefault(DesignStylePage designStylePage)
        {
            TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Button.TextColor);
            FontSize = DesignStyleHelper.TextSizePlatform(designStylePage.Button.TextSize, typeof(Button));
            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Button.BackgroundColor);
            HeightRequest = SpecificUiConstants.ButtonHeight;
            CornerRadius = 3;
            UiHelper.ApplyFontFamily(this, designStylePage.Button.Font);
        }
    }
}
