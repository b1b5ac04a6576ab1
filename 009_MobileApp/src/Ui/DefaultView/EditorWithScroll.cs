/*
 * Wraps a multi-line text editor with a placeholder and light grey background, sized to a height
 * the caller passes in. On Android the editor grows with its text inside a scroll view of that
 * height, so long input scrolls; on other platforms the editor itself gets the fixed height.
 * Callers reach the inner editor through the Editor property.
 */
using MobileApp.Resources;
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class EditorWithScroll : ContentView
    {
        #region -----------------Properties---------------------


        public Editor Editor { get; set; }

        #endregion
        #region ------------Constructor------------
        public EditorWithScroll(int heightRequest)
        {
            // Only the exact platform string "Android" takes the scroll-view path; every other
            // platform takes the else branch.
            if (Device.RuntimePlatform == "Android")
            {
                Editor = new Editor
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    Placeholder = GlobalResources.Form_MessagePlaceholder
                };
                // Padding of 1 leaves a one-unit gap between the scroll view edge and the editor.
                var scrollView = new ScrollView {HeightRequest = heightRequest, Padding = 1, Content = Editor};
                
                Content = scrollView;
            }
            else
            {
                Editor = new Editor
                {
                    HeightRequest = heightRequest,
                    Placeholder = GlobalResources.Form_MessagePlaceholder
                };
                Content = Editor;
            }

            // Runs after either branch, so these settings apply on every platform.
            Editor.HorizontalOptions = LayoutOptions.Fill;
            Editor.BackgroundColor = new Color(0.95, 0.95, 0.95);
            HorizontalOptions = LayoutOptions.FillAndExpand;

        }
        #endregion
    }
}
