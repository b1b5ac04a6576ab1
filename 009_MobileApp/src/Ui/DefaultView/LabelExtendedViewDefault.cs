/*
 * Wraps a line-limited LabelExtended in a clipped, padded ContentView styled from the page text
 * settings. The line limit goes into both MaxLinesExtended and MaxLines, and the line-break mode
 * is chosen per platform.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class LabelExtendedViewDefault : ContentView
    {
        public LabelExtended Label { get; private set; }

        public LabelExtendedViewDefault(int maxLines, DesignStylePage designStylePage)
        {
            // Zero or negative maxLines becomes 1, so 0 → 1 and 3 → 3.
            Label = new LabelExtended
            {
                TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor),
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.BackgroundColor),
                FontSize = DesignStyleHelper.TextSizePlatform(designStylePage.Text.TextSize, typeof(Label)),
                MaxLinesExtended = maxLines <= 0 ? 1 : maxLines,
                MaxLines = maxLines <= 0 ? 1 : maxLines,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
            };

            if (Device.RuntimePlatform == Device.Android)
            {
                // Android truncates the tail when maxLines is 1 or less and wraps words otherwise.
                // UWP always wraps, and other platforms keep the label's default.
                Label.LineBreakMode = maxLines <= 1 ? LineBreakMode.TailTruncation : LineBreakMode.WordWrap;
            }
            else if (Device.RuntimePlatform == Device.UWP)
            {
                Label.LineBreakMode = LineBreakMode.WordWrap;
            }

            Label.ApplyFontFamily(designStylePage.Text.Font);

            Padding = UiConstants.DefaultTextPadding;
            Content = Label;
            // Text that overflows the padded area is cut off at the view's edge.
            IsClippedToBounds = true;
        }
    }
}
