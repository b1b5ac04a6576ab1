/*
 * Wraps a NumericEntry in a padded ContentView with a numeric keyboard, start-aligned text, and
 * the page's text colors and font. The font size uses the same 18/18/20 platform choice as
 * EntryViewDefault, but here the text and background colors come from the page.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class NumericEntryViewDefault : ContentView
    {
        public NumericEntry NumericEntry { get; private set; }

        public NumericEntryViewDefault(DesignStylePage designStylePage)
        {
            NumericEntry = new NumericEntry()
            {
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.BackgroundColor),
                TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                Keyboard = Keyboard.Numeric,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = UiHelper.DeviceOnPlatform<int>(18, 18, 20)
            };
            
            NumericEntry.ApplyFontFamily(designStylePage.Text.Font);

            Padding = UiConstants.DefaultEntryPadding;
            Content = NumericEntry;
        }
    }
}
