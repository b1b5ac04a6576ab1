/*
 * Wraps a ButtonExtended in a ContentView styled from a page design. Colors, text size and font
 * family come from the page's button style, the corner radius is fixed at 3 and the height comes
 * from the platform constant. The wrapper takes its left and right margins from the page padding
 * and uses 5 above and below.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Xamarin.Forms;


namespace MobileApp.Ui.DefaultView
{
    public class ButtonViewDefault : ContentView
    {
        public ButtonExtended Button { get; private set; }

        public ButtonViewDefault(DesignStylePage designStylePage)
        {
            Button = new ButtonExtended
            {
                TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Button.TextColor),
                FontSize = DesignStyleHelper.TextSizePlatform(designStylePage.Button.TextSize, typeof(Button)),
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Button.BackgroundColor),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = Specific.Ui.SpecificUiConstants.ButtonHeight,
                Margin = 0
            };

            Button.CornerRadius = 3;
            Button.ApplyFontFamily(designStylePage.Button.Font);

            Content = Button;
            Padding = 0;
            Margin = new Thickness(designStylePage.Padding.Left, 5, designStylePage.Padding.Right, 5);
        }
    }
}
