/*
 * Wraps an Editor in a padded ContentView, taking its text color from the page's list item title
 * color and its font family from the page's text font.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Helper;
using Xamarin.Forms;


namespace MobileApp.Ui.DefaultView
{
    public class EditorViewDefault : ContentView
    {
        public Editor Editor { get; private set; }

        public EditorViewDefault(DesignStylePage designStylePage)
        {
            // The background is mid grey at 20% opacity, so whatever lies behind shows through.
            // The font size is the platform's Medium label size.
            Editor = new Editor()
            {
                FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor),
                BackgroundColor = Color.FromRgba(0.5, 0.5, 0.5, 0.2)
            };
            Editor.ApplyFontFamily(designStylePage.Text.Font);

            Padding = UiConstants.DefaultEntryPadding;
            Content = Editor;
        }
    }
}
