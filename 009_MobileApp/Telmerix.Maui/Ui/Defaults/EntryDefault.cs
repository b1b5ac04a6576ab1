using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Defaults
{
    /// <summary>
    /// Entry in the text style of the page's design.
    /// </summary>
    public class EntryDefault : Entry
    {
        public EntryDefault(DesignStylePage designStylePage)
        {
            TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.Text.TextColor);
            FontSize = DesignStyleHelper.TextSizePlatform(designStylePage.Text.TextSize, typeof(Entry));
            HorizontalOptions = LayoutOptions.Fill;
            UiHelper.ApplyFontFamily(this, designStylePage.Text.Font);
        }
    }

    /// <summary>
    /// A field of a form: its entry (EntryDefault) in a frame, with the page's side padding.
    /// </summary>
    public class EntryContainerDefault : ContentView
    {
        public EntryContainerDefault(DesignStylePage designStylePage)
        {
            EntryDefault = new EntryDefault(designStylePage);
            Padding = new Thickness(designStylePage.Padding.Left, 0, designStylePage.Padding.Right, 0);
            Content = EntryDefault;
        }

        public EntryDefault EntryDefault { get; }
    }

    /// <summary>
    /// A password field: its entry hides what is typed.
    /// </summary>
    public class PassordEntryContainerDefault : EntryContainerDefault
    {
        public PassordEntryContainerDefault(DesignStylePage designStylePage) : base(designStylePage)
        {
            EntryDefault.IsPassword = true;
        }
    }
}
