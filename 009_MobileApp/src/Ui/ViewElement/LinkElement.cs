/*
 * Renders a button for an external link. On click the link is shared, shown as a PDF page, added
 * to favorites or opened, depending on the element type and the link text.
 */
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Specific;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    public class LinkElement : ButtonViewDefault
    {
        private DataContentPageElement content;
        private IViewElementParent parent;

        public LinkElement(IViewElementParent parent, DataContentPageElement element) : base(element.DesignStylePageSafe())
        {
            this.parent = parent;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Start;

            this.content = element ?? throw new ArgumentNullException(nameof(element));

            // Share links show the element's title; every other type shows its display text.
            Button.Text = (element.ElementType == ElementType.ShareLink)? element.Title : element.DisplayText;
            Button.Clicked += ButtonClicked;

            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
            {
                Button.MinimumHeightRequest = Specific.Ui.SpecificUiConstants.ButtonHeight;
            }
        }

        private void ButtonClicked(object sender, System.EventArgs e)
        {
            // The link is formatted once up front and that form is used in every branch; the raw
            // Url is only checked for emptiness.
            string link = TelmerixHelper.FormatLink(content.Url);

            if (content.ElementType == ElementType.ShareLink)
            {
                // Shares the formatted display text and attaches the link only when the raw Url is
                // non-empty, otherwise passing null.
                ShareHandler.ShareThis("ObvaDex", content.DisplayTextFormatted, string.IsNullOrEmpty(content.Url) ? null : link);
            }
            else
            {
                // The suffix test ignores case, so a link ending in .PDF or .Pdf also opens the
                // in-app PDF page.
                if (link.ToLower().EndsWith(".pdf"))
                {
                    NavigationState.NavigationPage.Navigation.PushAsync(TelmerixHelper.BuildPDFPage(content.Id, content.DisplayText, link));
                    return;    
                }
                
                 // A link containing the favorite marker in any letter case is stored as a
                 // favorite under the parent's element id instead of being opened.
                 if (link.ToUpperInvariant().Contains("TELMERIX_ADD_FAVORITE"))
                {
                    TelmerixHelper.AddToFavorite(parent.ParentElementId(), content.DisplayText, link);
                    return;
                }

                // Constructing the Uri throws for text that isn't an absolute URI, such as a
                // relative path, and any exception here shows the invalid link alert instead.
                try
                {
                    TelmerixHelper.OpenUri(new Uri(link));
                }
                catch (Exception)
                {
                    NavigationState.NavigationPage.DisplayAlert(MobileApp.Resources.GlobalResources.GeneralError, MobileApp.Resources.GlobalResources.InvalidUrlLink, MobileApp.Resources.GlobalResources.Ok);
                }
            }
        }
    }
}
