/*
 * A full-width button that opens the page whose id the element links to. On click it looks the id
 * up in the current data content. If the page is found, it pushes the matching page. Otherwise it
 * shows a registration notice and pushes the login page.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Elements
{
	public class InternalLinkElement : ButtonDefault
	{
		private DataContentPageElement content;
		private INavigation navigation;

		public InternalLinkElement(INavigation navigation, IViewElementParent parent, DataContentPageElement element) : base(element.DesignStylePageSafe())
		{
			this.navigation = navigation;
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Start;

			content = element ?? throw new ArgumentNullException(nameof(element));

			Text = element.DisplayText;

			Clicked += ButtonClicked;

			MinimumHeightRequest = SpecificUiConstants.ButtonHeight;
		}

		private async void ButtonClicked(object sender, EventArgs e)
		{
			// A linked id of 0 is treated as no target, so the click does nothing.
			if (content.LinkedPageId != 0)
			{
				DataContentBasePageOrElement element = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, content.LinkedPageId);
				// A null result or PageOrElementFound being false both count as "not available",
				// which sends the user to log in.
				if (element?.PageOrElementFound == true)
				{
					await NavigationHelper.FindAndPushMatchingPage(navigation, content.LinkedPageId);
				}
				else
				{
					await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.RegistrationNeeded, GlobalResources.Ok);
					LoginPage page = new LoginPage(navigation, false);
					await navigation.PushAsync(page);
				}
			}
		}
	}
}
