/*
 * Builds a dialog body that shows an HTML string in a web view, with up to two buttons underneath,
 * styled from the current page design. Button taps are reported through two static events.
 * PrepareView lays everything out in a fixed grid and returns it for the caller to place, and it
 * keeps no reference to the view. Each URL the web view reports through CheckRequestFeedback is
 * passed to the helper's OpenUri. Because the events are static, every subscriber hears taps from
 * any view this class has built, until the subscriber removes its handler.
 */
using System;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    public static class AlertHtml
    {
        /// <summary>
        /// Raised with a null sender and null arguments when the deny button is tapped and the
        /// double-tap check passes, so subscribers must not read either argument.
        /// </summary>
        public static event EventHandler DenyClicked;
        /// <summary>
        /// Same contract as DenyClicked, for the accept button.
        /// </summary>
        public static event EventHandler AcceptClicked;

        /// <summary>
        /// webViewHeight becomes the web view's HeightRequest. A null or empty denyText or
        /// acceptText leaves that button out, and with both empty the grid holds only the web view.
        /// </summary>
        public static View PrepareView(string htmlContent, string denyText, string acceptText,int webViewHeight)
        {
            // Width is 70% of the device width (a width of 400 gives 280), and the height request
            // is fixed at 250. The star rows above and below take the leftover height, so the
            // auto-sized web view row and button row sit in the middle. The two equal star columns
            // split the width between the buttons.
            var grid = new Grid
            {
                WidthRequest = UiHelper.DeviceWidth * 0.7,
                HeightRequest = 250,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            // The HTML string is rendered as given, on the page's default background color.
            var webView = new WebViewExtended
            {
                Source = new HtmlWebViewSource()
                {
                    Html = htmlContent
                },
                Margin = 0, 
                HeightRequest = webViewHeight,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyle.PageDefault.Background.BackgroundColor),
            };

            // Every URL the web view hands to this callback becomes a Uri and is opened through
            // the helper, and the callback always answers true. A string that is not an absolute
            // URI makes the Uri constructor throw.
            webView.CheckRequestFeedback += (url =>
            {
                TelmerixHelper.OpenUri(new Uri(url));
                return true;
            });

            // Left 0, right 2, top 1, bottom 2, with end indices exclusive: the web view spans
            // both columns in row 1.
            grid.Children.Add(webView, 0, 2, 1, 2);

            if (!string.IsNullOrEmpty(denyText))
            {
                // Button = { ... } below is a nested initializer that sets properties on the
                // button the constructor already made, which works despite the private setter. It
                // replaces the constructor's font size with the platform's Medium size.
                var denyButton = new ButtonViewDefault(LogicState.CurrentDataContent.DesignStyle.PageDefault)
                {
                    Padding = 5,
                    Margin = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                    Button =
                    {
                        Text = denyText,
                        TextColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyle.PageDefault.Button.TextColor),
                        FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button)),
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyle.PageDefault.Button.BackgroundColor)
                    },
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyle.PageDefault.Background.BackgroundColor)
                };

                denyButton.Button.Clicked += (sender, e) =>
                {
                    // When the double-tap check returns false, the tap is dropped and no event
                    // fires.
                    if (!DoubleTapChecker.CheckDoubleTap())
                    {
                        return;
                    }

                    DenyClicked?.Invoke(null, null);
                };

                // Column 0, row 2: the left half under the web view.
                grid.Children.Add(denyButton, 0, 1, 2, 3);
            }

            if (!string.IsNullOrEmpty(acceptText))
            {
                // Styled the same way as the deny button.
                var acceptButton = new ButtonViewDefault(LogicState.CurrentDataContent.DesignStyle.PageDefault)
                {
                    Padding = 5,
                    Margin = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                    Button =
                    {
                        Text = acceptText,
                        TextColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyle.PageDefault.Button.TextColor),
                        FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Button)),
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyle.PageDefault.Button.BackgroundColor),
                    },
                    
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyle.PageDefault.Background.BackgroundColor)
                };

                acceptButton.Button.Clicked += (sender, e) =>
                {
                    if (!DoubleTapChecker.CheckDoubleTap())
                    {
                        return;
                    }

                    AcceptClicked?.Invoke(null, null);
                };

                // Column 1, row 2: the right half. With only one button present, the other half of
                // the row stays empty.
                grid.Children.Add(acceptButton, 1, 2, 2, 3);
            }

            return grid;
        }

        /// <summary>
        /// Static slot shared by all callers; PrepareView neither reads nor writes it.
        /// </summary>
        public static object State { get; set; }
    }
}
