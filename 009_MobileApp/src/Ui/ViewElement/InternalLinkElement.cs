/*
 * Renders a button that navigates to another page of the current content. A click looks the linked
 * id up in the loaded content. It either pushes the matching page or, when the page is not
 * reachable, tells the user that registration is needed and opens the login page.
 */
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Pages;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    public class InternalLinkElement : ButtonViewDefault
    {
        private DataContentPageElement content;
        private IViewElementParent parent;

        public InternalLinkElement(IViewElementParent parent, DataContentPageElement element) : base(element.DesignStylePageSafe())
        {
            this.parent = parent;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Start;

            this.content = element ?? throw new ArgumentNullException(nameof(element));

            Button.Text = element.DisplayText;
            Button.Clicked += ButtonClicked;

            // The minimum button height is enforced on Android and iOS only; other platforms keep
            // the default.
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
            {
                Button.MinimumHeightRequest = Specific.Ui.SpecificUiConstants.ButtonHeight;
            }
        }

        /// <summary>
        /// A linked page id of 0 means no link, and the click does nothing.
        /// </summary>
        private async void ButtonClicked(object sender, System.EventArgs e)
        {
            if (content.LinkedPageId != 0)
            {
                var internalPage = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, content.LinkedPageId);
                // The page must be both returned and marked as found; either failure is treated as
                // content that needs sign-in.
                if (internalPage != null && internalPage.PageOrElementFound)
                {
                    NavigationHelper.FindAndPushMatchingPage(content.LinkedPageId);
                }
                else
                {             
                    // The alert is awaited, so the login page is pushed only after the user
                    // dismisses it.
                    await NavigationState.NavigationPage.DisplayAlert(MobileApp.Resources.GlobalResources.GeneralInformation, MobileApp.Resources.GlobalResources.RegistrationNeeded, MobileApp.Resources.GlobalResources.Ok);
                    var page = new LoginPage(PageAnimationType.Default, noReloadOfContent: false);
                    await NavigationState.NavigationPage.Navigation.PushAsync(page);
                }
            }
        }
    }
}
