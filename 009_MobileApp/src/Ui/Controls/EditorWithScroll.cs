/*
 * Wraps a MAUI Editor in a view that fills the width and whose height the caller fixes. On Android
 * the editor grows with its text inside a ScrollView that has the fixed height, so long text
 * scrolls. On other platforms the editor itself gets the fixed height. The second constructor also
 * styles the editor from a DesignStylePage.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Translations;
using MobileApp.Ui.Helpers;

namespace MobileApp.Ui.Controls;

public class EditorWithScroll : ContentView
{
    /// <summary>
    /// Set by each constructor, so callers can reach the inner editor to read or handle its text.
    /// </summary>
    public Editor Editor { get; set; }

    public EditorWithScroll(int heightRequest)
    {
        if (LogicHelper.IsCurrentPlatformAndroid)
        {
            // TextChanges makes the editor grow as text is entered, while the surrounding scroll
            // view keeps the visible height at heightRequest.
            Editor = new Editor
            {
                VerticalOptions = LayoutOptions.Fill,
                AutoSize = EditorAutoSizeOption.TextChanges,
                Placeholder = GlobalResources.EditorTextPlaceHolder
            };

            var scrollView = new ScrollView
            {
                HeightRequest = heightRequest,
                Padding = 1,
                Content = Editor
            };

            Content = scrollView;
        }
        else
        {
            Editor = new Editor
            {
                HeightRequest = heightRequest,
                Placeholder = GlobalResources.EditorTextPlaceHolder
            };

            Content = Editor;
        }

        Editor.HorizontalOptions = LayoutOptions.Fill;
        // Float components of 0.95 for red, green and blue give a light grey.
        Editor.BackgroundColor = new Microsoft.Maui.Graphics.Color(0.95f, 0.95f, 0.95f);

        HorizontalOptions = LayoutOptions.Fill;
    }

    public EditorWithScroll(DesignStylePage designStylePage, int heightRequest)
    {
        if (LogicHelper.IsCurrentPlatformAndroid)
        {
            Editor = new Editor
            {
                VerticalOptions = LayoutOptions.Fill,
                AutoSize = EditorAutoSizeOption.TextChanges,
                Placeholder = GlobalResources.EditorTextPlaceHolder
            };

            var scrollView = new ScrollView
            {
                HeightRequest = heightRequest,
                Padding = 1,
                Content = Editor
            };

            Content = scrollView;
        }
        else
        {
            Editor = new Editor
            {
                HeightRequest = heightRequest,
                Placeholder = GlobalResources.EditorTextPlaceHolder,
                FontSize = 16
            };

            Content = Editor;
        }

        Editor.HorizontalOptions = LayoutOptions.Fill;
        Editor.BackgroundColor = new Microsoft.Maui.Graphics.Color(0.95f, 0.95f, 0.95f);
        // Set after the branch so the Android editor also gets size 16; on other platforms it
        // repeats the value from the initializer.
        Editor.FontSize = 16;
        // Takes the list item title colour from the style page as a hex string and converts it to
        // a Color.
        Editor.TextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor);

        UiHelper.ApplyFontFamily(Editor, designStylePage.Text.Font);

        HorizontalOptions = LayoutOptions.Fill;
    }
}
