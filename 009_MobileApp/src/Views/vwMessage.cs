/*
 * Shows a blocking message page. For code 1 it lays out the logo above the message, and an empty
 * message falls back to a fixed request to update the app. Any other code leaves the page with no
 * content. The back button is swallowed, so the user cannot leave by that route.
 */
using Xamarin.Forms;

namespace MobileApp.Views
{
    public class vwMessage : ContentPage
    {
        public vwMessage(int code, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                message = "Please update the app to the latest version to continue using this application";
            }

            // Only code 1 sets Content. Other codes give a blank page that still blocks back
            // navigation.
            if (code == 1)
            {
                StackLayout layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = 25
                };
                layout.Children.Add(new Image
                {
                    Source = "logo_feedback_dark.png",
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(15, 0, 15, 10)
                });
                layout.Children.Add(new Label
                {
                    Text = message,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                });
                Content = layout;
            }
        }
        /// <summary>
        /// Returning true stops the hardware back button from closing this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
