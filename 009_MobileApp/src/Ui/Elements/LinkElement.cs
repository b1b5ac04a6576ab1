/*
 * A full-width button for web, document and share links. On click it formats the element's Url and
 * takes exactly one path. ShareLink elements open the system share sheet. URLs ending in .pdf open
 * an in-app PDF page. URLs with the favorite marker are added to favorites under the parent's id.
 * Any other URL is opened on the main thread, with an error alert if that fails.
 */
using CommunityToolkit.Maui.Core.Extensions;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic.Helpers;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Elements
{
	public class LinkElement : ButtonDefault
	{
		private DataContentPageElement content;
		private IViewElementParent parent;
		private INavigation navigation;

		public LinkElement(INavigation navigation, IViewElementParent parent, DataContentPageElement element) : base(element.DesignStylePageSafe())
		{
			this.parent = parent;
			this.navigation = navigation;
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Start;

			content = element ?? throw new ArgumentNullException(nameof(element));

			// Share links show their Title; every other type shows DisplayText.
			Text = element.ElementType == ElementType.ShareLink ? element.Title : element.DisplayText;

			Clicked += ButtonClicked;

			MinimumHeightRequest = SpecificUiConstants.ButtonHeight;
		}

		private async void ButtonClicked(object sender, EventArgs e)
		{
			string url = TelmerixHelper.FormatLink(content.Url);

			// The type check comes first, so a share link pointing at a PDF is still shared rather
			// than opened.
			if (content.ElementType == ElementType.ShareLink)
			{
				await Share.Default.RequestAsync(new ShareTextRequest
				{
					Text = "Sunridge Arena",
					Title = content.DisplayTextFormatted,
					Uri = string.IsNullOrEmpty(content.Url) ? null : url,
				});
			}
			else if (url.ToLower().EndsWith(".pdf"))
			{
				await navigation.PushAsync(TelmerixHelper.BuildPDFPage(navigation, content.Id, content.DisplayText, url));
			}
			else if (url.ToUpperInvariant().Contains("TELMERIX_ADD_FAVORITE"))
			{
				await TelmerixHelper.AddToFavorite(navigation, parent.ParentElementId(), content.DisplayText, url);
			}
			else
			{
				// The Uri constructor throws on relative or malformed strings. That error and any
				// open failure are both caught here and shown as an invalid link alert.
				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					try
					{
						await TelmerixHelper.OpenUri(new Uri(url));
					}
					catch (Exception)
					{
						await NavigationState.NavigationPage.DisplayAlert(Translations.GlobalResources.GeneralError, Translations.GlobalResources.InvalidUrlLink, Translations.GlobalResources.Ok);
					}
				});
			}
		}
	}
}
