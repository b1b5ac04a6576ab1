/*
 * Lets a user ask for a password reset email. The constructor builds the form (information text,
 * hidden error label, email entry and send button) and wraps it in a PageBase panel that also
 * supplies the waiting indicator. Pressing send checks that the email is not empty and sends a
 * forgot-password request through the backend client. It then either lists the returned errors or
 * confirms with an alert and pops the page.
 */
using WelvaVan.DataObjects.Account;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
	/// <summary>
	/// Forgot password page.
	/// </summary>
	public class ForgotPasswordPage : MobileApp.Ui.Extension.ContentPageExtended
	{
		#region Private variables

		/// <summary>
		/// The element informations.
		/// </summary>
		private DataContentPageElement element;

		/// <summary>
		/// The page base.
		/// </summary>
		private PageBase pageBase;

		/// <summary>
		/// The information label.
		/// </summary>
		private Label informationLabel;

		/// <summary>
		/// The error label.
		/// </summary>
		private LabelViewDefault errorLabel;

		/// <summary>
		/// The email entry.
		/// </summary>
		private Entry emailEntry;

		#endregion

		#region Public constructors

		/// <summary>
		/// Defaul contructor.
		/// </summary>
		/// <param name="element">Element.</param>
		/// <param name="pageAnimation">The page animation.</param>
		public ForgotPasswordPage(DataContentPageElement element, PageAnimationType pageAnimation) : base(pageAnimation, element.DesignStylePageSafe())
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			this.element = element;

			// PageBase must exist before its panel is prepared, and SendButtonClicked uses it for
			// the waiting indicator.
			this.pageBase = new PageBase(this, true, element.DesignStylePageSafe());
			this.Title = UiHelper.FormatBarTitle(GlobalResources.ForgotPassword, null);

			// BuildLayout also assigns the label, error label and entry fields that
			// SendButtonClicked reads, so it must run here.
			this.Content = pageBase.PreparePanel(this.BuildLayout(), false);

			this.BackgroundColor = DesignStyleHelper.ConvertFromHex(this.element.DesignStylePageSafe().Background.BackgroundColor);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Builds the layout.
		/// </summary>
		/// <returns>The layout.</returns>
		private View BuildLayout()
		{
			var defaultDesignStylePage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
			var designStyle = this.element.DesignStylePageSafe();

			var mainStackLayout = new StackLayoutDefault
			{
				Padding = defaultDesignStylePage.PaddingPlatform,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Spacing = UiHelper.DeviceOnPlatform(10, 0, 0)
			};

			// Only the inner Label of the styled view is kept and added to the layout.
			this.informationLabel = new LabelViewDefault(designStyle)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = 20,
				Label =
				{
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					HorizontalTextAlignment = TextAlignment.Center,
					Text = GlobalResources.ForgotPassword_Information
				}
			}.Label;

			this.errorLabel = new LabelViewDefault(designStyle)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false,
				Label =
				{
					TextColor = Color.Red
				}
			};

			// Same pattern: the field holds the inner Entry, whose Text is read on send.
			this.emailEntry = new EntryViewDefault(designStyle)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Entry =
				{
					BackgroundColor = Color.White,
					Keyboard = Keyboard.Email,
					Placeholder = GlobalResources.Form_EmailPlaceholder
				}
			}.Entry;

			var sendButton = new ButtonViewDefault(designStyle)
			{
				HorizontalOptions = LayoutOptions.Fill,
				Button =
				{
					Text = GlobalResources.SendEmail,
					Command = new Command(() =>
					{
						SendButtonClicked(this, null);
					})
				}
			};

			UiHelper.ImplementNextFocus(new List<Entry>() { this.emailEntry }, sendButton.Button);

			// The order of adds sets the visual stack: text, errors, entry, button.
			mainStackLayout.Children.Add(this.informationLabel);
			mainStackLayout.Children.Add(this.errorLabel);
			mainStackLayout.Children.Add(this.emailEntry);
			mainStackLayout.Children.Add(sendButton);

			return mainStackLayout;
		}

		/// <summary>
		/// Sends button clicked.
		/// </summary>
		/// <param name="forgotPasswordPage">The page.</param>
		/// <param name="p">Unused parameter.</param>
		private async void SendButtonClicked(ForgotPasswordPage forgotPasswordPage, object p)
		{
			// Clearing first matters because server errors are appended with +=, so messages from
			// an earlier attempt would otherwise remain.
			this.errorLabel.Label.Text = string.Empty;
			this.errorLabel.IsVisible = false;

			// Only null or empty text is rejected; whitespace-only input is sent to the server.
			if (string.IsNullOrEmpty(this.emailEntry.Text))
			{
				this.errorLabel.Label.Text = GlobalResources.Form_FillRequiredFields;
				this.errorLabel.IsVisible = true;

				return;
			}

			this.pageBase.ShowWaiting();

			using (var client = new WelvaVanClient())
			{
				var request = new ForgotPasswordRequest
				{
					DeviceId = UiHelper.DeviceId,
					Email = this.emailEntry.Text
				};

				// Shared request fields are filled after DeviceId and Email are set.
				ExternalApi.FillCommonPropertiesInRequest(request);

				var response = await client.ForgotPassword(request);

				// The waiting indicator is hidden before either outcome is shown.
				this.pageBase.HideWaiting();

				// A null Errors list counts as success. Each message is appended with its own
				// newline.
				if (response?.Errors?.Count > 0)
				{
					foreach (var error in response.Errors)
					{
						this.errorLabel.Label.Text += error.Message + "\n";
					}

					this.errorLabel.IsVisible = true;
				}
				else
				{
					// The alert is awaited, so the page pops only after it is dismissed.
					await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.ForgotPassword_Confirmation, GlobalResources.Ok);

					await this.Navigation.PopAsync();
				}
			}
		}

		#endregion
	}
}
