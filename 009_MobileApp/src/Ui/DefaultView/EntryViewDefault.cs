/*
 * Wraps an EntryExtended in a padded ContentView with the default keyboard, fill layout and the
 * page text font; colors keep the entry's defaults.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class EntryViewDefault : ContentView
    {
        public EntryExtended Entry { get; private set; }

        public EntryViewDefault(DesignStylePage designStylePage)
        {
            Entry = new EntryExtended();

            Entry.Keyboard = Keyboard.Default;
            Entry.HorizontalOptions = LayoutOptions.Fill;
            Entry.VerticalOptions = LayoutOptions.Fill;
            // The helper picks a font size of 18, 18 or 20 depending on the platform.
            Entry.FontSize = UiHelper.DeviceOnPlatform<int>(18, 18, 20);
            // Only iOS gets a fixed height request of 30; other platforms size the entry
            // themselves.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Entry.HeightRequest = 30;
            }

            Entry.ApplyFontFamily(designStylePage.Text.Font);

            Padding = UiConstants.DefaultEntryPadding;
            Content = Entry;
        }
    }
}
