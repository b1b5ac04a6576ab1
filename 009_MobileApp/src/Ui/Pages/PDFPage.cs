/*
 * Builds a page that shows a PDF from a content element's URL in a web view when the device
 * reports a network connection, or a network-error label otherwise. Colors and the bar title come
 * from the current data content's default page style. Connectivity is checked once, when the page
 * is constructed.
 */
using System;
using System.Linq;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Resources;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Logic;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
    public class PDFPage : ContentPageExtended
    {
        private DataContentPageElement contentPageElement;

        public PDFPage(DataContentPageElement contentPageElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentPageElement)
        {
            // The null check runs before the element's Title and Url are read below.
            this.contentPageElement = contentPageElement ?? throw new ArgumentNullException(nameof(contentPageElement));
            
            var style = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
                        
            Title = UiHelper.FormatBarTitle(contentPageElement.Title, style);
            BackgroundColor = DesignStyleHelper.ConvertFromHex(style.Background.BackgroundColor);

            AbsoluteLayout container = new AbsoluteLayout();

            if (CrossConnectivity.Current.IsConnected == true)
            {
                var webView = new PDFWebView
                {
                    Uri = contentPageElement.Url,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // With AbsoluteLayoutFlags.All the rectangle is proportional, so width and height
                // 1.0 fill the layout, and x of 1.0 places the view at (parentWidth - childWidth)
                // * 1.0 = 0, the left edge (likewise y at the top).
                AbsoluteLayout.SetLayoutBounds(webView, new Rectangle(1.0, 1.0, 1.0, 1.0));
                AbsoluteLayout.SetLayoutFlags(webView, AbsoluteLayoutFlags.All);

                container.Children.Add(webView);
            }
            else
            {
                var defaultView = new LabelViewDefault(style)
                {
                    Label =
                    {
                        Text = GlobalResources.NetworkError,
                        TextColor = DesignStyleHelper.ConvertFromHex(style.Text.TextColor)
                    }
                };

                // The label fills the view, inset by 10 units on every side.
                defaultView.Label.HorizontalOptions = LayoutOptions.FillAndExpand;
                defaultView.Label.VerticalOptions = LayoutOptions.FillAndExpand;
                defaultView.Label.Margin = new Thickness(10.0);

                // The error view uses the same full-size bounds as the web view.
                AbsoluteLayout.SetLayoutBounds(defaultView, new Rectangle(1.0, 1.0, 1.0, 1.0));
                AbsoluteLayout.SetLayoutFlags(defaultView, AbsoluteLayoutFlags.All);

                container.Children.Add(defaultView);
            }
            
            Content = container;
        }
    }
}
