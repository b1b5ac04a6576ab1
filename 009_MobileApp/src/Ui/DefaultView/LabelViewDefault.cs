/*
 * Wraps a Label in a padded ContentView with the page text color, size and font. The text
 * background color goes on the wrapper rather than the label, so it also fills the padding.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class LabelViewDefault : ContentView
    {
        public Label Label { get; private set; }

        public LabelViewDefault(DesignStylePage designStylePage)
        {
            Label = new Label()
            {
                TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                FontSize = DesignStyleHelper.TextSizePlatform(designStylePage.Text.TextSize, typeof(Label))
            };

            Label.ApplyFontFamily(designStylePage.Text.Font);

            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.BackgroundColor);
            Padding = UiConstants.DefaultTextPadding;
            Content = Label;
        }
    }
}
