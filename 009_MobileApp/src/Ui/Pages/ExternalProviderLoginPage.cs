/*
 * Signs a user in through Facebook or Google inside an embedded web view, then logs them in to the
 * app's backend. The constructor builds a web view pointed at the provider's OAuth dialog, and
 * every finished navigation is checked for an access token in the redirect URL. A found token goes
 * to the provider client to fetch the account profile, which SaveAccount validates and sends as a
 * social login request. On success the account and provider are stored in Settings, the device is
 * registered for push notifications, and the app either reloads its main page or pops back two
 * pages. A full-size overlay covers the web view with a spinner while this runs and later shows
 * any failure message.
 */
using WelvaVan.DataObjects.Account;
using WelvaVan.DataObjects.Enums;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using System;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
	/// <summary>
	/// External login page.
	/// </summary>
	public class ExternalProviderLoginPage : ContentPage, IAnimationPage
	{
		#region Private variables

		/// <summary>
		/// The selected social provider.
		/// </summary>
		private ExternalLoginProvider provider;

		/// <summary>
		/// The information container.
		/// Container that messages are displayed in. 
		/// </summary>
		private ContentView informationContainer;

		/// <summary>
		/// In some cases, after login we want to pop back to the previous page without reloading the content (profile for example).
		/// </summary>
		private bool noReloadOfContent;

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the page animation to use.
		/// </summary>
		/// <value>
		/// The page animation to use.
		/// </value>
		public PageAnimationType PageAnimationToUse { get; set; }

		#endregion

		#region Public constructors

		/// <summary>
		/// Defaul constructor.
		/// </summary>
		/// <param name="provider">
		/// The provider.
		/// </param>
		/// <param name="noReloadOfContent">
		/// Pop back after a login without reloading the content.
		/// </param>
		public ExternalProviderLoginPage(ExternalLoginProvider provider, bool noReloadOfContent, PageAnimationType pageAnimationToUse)
		{
			this.provider = provider;
			this.noReloadOfContent = noReloadOfContent;
			this.PageAnimationToUse = pageAnimationToUse;
			// The provider must be assigned before BuildLayout, which picks the dialog URL and the
			// title from it.
			this.BuildLayout();

			// A null custom text keeps the platform's default back button title.
			if (SpecificUiConstants.CustomBackButtonText != null)
			{
				NavigationPage.SetBackButtonTitle(this, SpecificUiConstants.CustomBackButtonText);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Builds the layout.
		/// </summary>
		private void BuildLayout()
		{
			// The URL stays empty for any provider other than the two handled below. The method
			// then returns without setting a title or content, and informationContainer stays
			// null.
			string url = string.Empty;

			switch (this.provider)
			{
				case ExternalLoginProvider.Facebook:
					url = "https://www.facebook.com/dialog/oauth?client_id=&scope=email&display=popup&response_type=token&redirect_uri=http://www.facebook.com/connect/login_success.html";
					break;
				case ExternalLoginProvider.Google:
					// Google uses the locale to present the correct language.
					var locale = Settings.CurrentLanguage.GetApiParameter();
					// The current app language goes in as the hl parameter. The token comes back
					// in the redirect URL, which the Navigated handler reads.
					url = "https://accounts.google.com/o/oauth2/v2/auth?hl=" + locale + "&response_type=token&scope=profile+email&redirect_uri=https://blank.org&client_id=";
					break;
			}

			if (string.IsNullOrEmpty(url))
			{
				return;
			}

			// An absolute layout lets the overlay sit exactly on top of the web view.
			var absoluteLayout = new AbsoluteLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var webView = new ExternalProviderLoginWebView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Source = url,
				ExternalLoginProvider = this.provider
			};

			// Runs after each page load in the web view. Loads whose URL holds no token, such as
			// the provider's own sign-in screens, give an empty string and are ignored, so only
			// the redirect carrying the token starts the save.
			webView.Navigated += new System.EventHandler<WebNavigatedEventArgs>((object sender, WebNavigatedEventArgs args) =>
			{
				switch (this.provider)
				{
					case ExternalLoginProvider.Facebook:
						// Facebook: get token from url.
						var facebookAccessToken = FacebookClient.ExtractAccessTokenFromUrl(args.Url);

						if (!string.IsNullOrEmpty(facebookAccessToken))
						{
							this.SaveFacebookToken(facebookAccessToken);
						}

						break;
					case ExternalLoginProvider.Google:
						// Google: get token from url.
						var googleAccessToken = GoogleClient.ExtractAccessTokenFromUrl(args.Url);

						if (!string.IsNullOrEmpty(googleAccessToken))
						{
							this.SaveGoogleToken(googleAccessToken);
						}

						break;
				}
			});

			// The overlay starts hidden and is shown with a running spinner once a token is found.
			// SaveAccount may later replace the spinner with a message label.
			this.informationContainer = new ContentView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				IsVisible = false,
				BackgroundColor = Color.White,
				Content = new ActivityIndicator
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					IsRunning = true
				}
			};

			// Both children get the proportional rectangle (0, 0, 1, 1) with all flags
			// proportional, so each fills the whole layout. The container, added second, draws
			// above the web view.
			absoluteLayout.Children.Add(webView, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
			absoluteLayout.Children.Add(this.informationContainer, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

			// The bar title is the provider's enum name, for example "Google".
			this.Title = UiHelper.FormatBarTitle(System.Enum.GetName(typeof(ExternalLoginProvider), this.provider), null);

			this.Content = absoluteLayout;
		}

		/// <summary>
		/// Saves the google token.
		/// </summary>
		/// <param name='token'>
		/// Token.
		/// </param>
		private async void SaveGoogleToken(string token)
		{
			bool error = false;

			try
			{
				// Covering the web view here hides it while the profile is fetched.
				this.informationContainer.IsVisible = true;

				using (var googleClient = new GoogleClient())
				{
					IExternalLoginAccount account = await googleClient.GetGoogleAccountAsync(token);
					// SaveAccount is async void and is not awaited, so the client is disposed once
					// the call returns. SaveAccount catches its own failures.
					SaveAccount(account);
				}
			}
			catch (Exception)
			{
				// A failed profile fetch ends here, and the overlay keeps its spinner.
				error = true;
				// Can't login with google. 
			}
		}

		/// <summary>
		/// Saves the Facebook token.
		/// </summary>
		/// <param name='token'>
		/// Token.
		/// </param>
		private async void SaveFacebookToken(string token)
		{
			bool error = false;

			try
			{
				this.informationContainer.IsVisible = true;

				using (var facebookClient = new FacebookClient())
				{
					// This is the same flow as SaveGoogleToken, using the Facebook client to read
					// the profile.
					IExternalLoginAccount account = await facebookClient.GetFacebookAccountAsync(token);
					SaveAccount(account);
				}
			}
			catch (Exception)
			{
				error = true;
				// Can't login with facebook.
			}
		}

		/// <summary>
		/// Saves the account.
		/// </summary>
		/// <param name="account">Account.</param>
		private async void SaveAccount(IExternalLoginAccount account)
		{
			bool error = false;

			try
			{
				// With no account, the spinner is replaced by the authentication-failed text. The
				// overlay was already made visible by the caller.
				if (account == null)
				{
					this.informationContainer.Content = new LabelViewDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
					{
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center,
						Label = { Text = GlobalResources.AuthenticationFailed }
					};

					return;
				}

				// An account without an email stops here with its own message, and no backend
				// request is made.
				if (string.IsNullOrEmpty(account.Email))
				{
					this.informationContainer.Content = new LabelViewDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
					{
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center,
						Label = { Text = GlobalResources.SocialLoginEmptyEmail }
					};

					return;
				}

				using (var client = new WelvaVanClient())
				{
					// ExternalLoginToken carries the provider account's Id, not the OAuth access
					// token. The same Id is stored in Settings on success.
					var request = new SocialNetworkLoginRequest
					{
						DeviceId = UiHelper.DeviceId,
						Email = account.Email,
						ExternalLoginProvider = this.provider,
						ExternalLoginToken = account.Id,

						FirstName = account.FirstName,
						LastName = account.LastName,
						Gender = account.Gender,
						Birthday = account.Birthday,
						Address = account.Address,
						PostalCode = account.PostalCode,
						City = account.City,
						PhoneNumber = account.PhoneNumber,
						Department = account.Department,
						Country = account.Country,
						Pseudo = account.Pseudo
					};

					var response = await client.SocialNetworkLogin(request);

					// A null Errors list compares as not greater than zero, so it takes the
					// success branch. Each error message is followed by a newline, so two errors
					// give two lines.
					if (response?.Errors?.Count > 0)
					{
						// Login failed
						var message = string.Empty;

						foreach (var error2 in response.Errors)
						{
							message += error2.Message + "\n";
						}

						this.informationContainer.Content = new LabelViewDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
						{
							HorizontalOptions = LayoutOptions.Center,
							VerticalOptions = LayoutOptions.Center,
							Label = { Text = message }
						};
					}
					else
					{
						// Loging success
						Settings.Account = new Account
						{
							Email = account.Email,
							Token = response.Token,
							Roles = response.Roles,
							Phone = response.Phone,
							LoginProvider = System.Enum.GetName(typeof(ExternalLoginProvider), this.provider),
							Preferences = null
						};

						// These are stored apart from Account, which keeps the provider only as
						// its enum name.
						Settings.ExternalLoginProvider = this.provider;
						Settings.ExternalLoginToken = account.Id;

						// Register device for notifications
						using (var pushClient = new PushApiClient())
						{
							// Initialize runs before Register on the same client.
							await pushClient.Initialize();

							// Register device token and user token to api.
							// Specify the previous categories that are not supported by this device to avoid to unsubscribe on server side.
							CallBase registerResult = await pushClient.Register(null, null, Settings.NotificationCategories != null ? Settings.NotificationCategories : string.Empty, null, null);

							// Stored categories are cleared only after a successful registration.
							// A failed or null result leaves them in Settings.
							if (registerResult != null && registerResult.IsSuccess)
							{
								Settings.NotificationCategories = null;
							}
						}

						// Clearing DataContentVersion is what forces the reload. The UI work is
						// posted to the main thread.
						if (!this.noReloadOfContent)
						{
							// Force reload content.
							Settings.DataContentVersion = null;

							// ShowNotificationParameters is true when the current content has at
							// least one notification category.
							Device.BeginInvokeOnMainThread(() =>
							{
								((App)App.Current).ShowNotificationParameters = LogicState.CurrentDataContent.NotificationCategories.Any();
								((App)App.Current).ReloadMainPage();
							});
						}
						else
						{
							Device.BeginInvokeOnMainThread(() =>
							{
								// The two pops remove the top two pages of the navigation stack,
								// returning past this page without reloading content.
								NavigationState.NavigationPage.PopAsync();
								NavigationState.NavigationPage.PopAsync();
							});
						}
					}
				}
			}
			catch (Exception)
			{
				// Any exception from the backend or push calls lands here. The failure text is
				// set, and the overlay is made visible on the main thread.
				error = true;
				// Can't login.
				Device.BeginInvokeOnMainThread(() =>
				{
					this.informationContainer.Content = new LabelViewDefault(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
					{
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center,
						Label = { Text = GlobalResources.AuthenticationFailed }
					};
					this.informationContainer.IsVisible = true;
				});
			}
		}

		/// <see cref="ContentPage"/>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Other providers, or any platform but iOS, skip the user agent reset.
			if (Xamarin.Forms.Device.RuntimePlatform == "iOS" && this.provider == ExternalLoginProvider.Google)
			{
				// restore default user agent for ios 
				DependencyService.Get<IDeviceHook>().ResetUserAgent();
			}
		}

		#endregion

		#region IAnimationPage

		/// <summary>
		/// Exposes the animation chosen in the constructor to the navigation code.
		/// </summary>
		public PageAnimationType PageAnimationType
		{
			get { return this.PageAnimationToUse; }
		}

		/// <summary>
		/// The hidden and destroyed notifications need no work on this page.
		/// </summary>
		public void PageStateChangedHidden()
		{
		}

		public void PageStateChangedDestroyed()
		{
		}

		/// <summary>
		/// Popping is always allowed, and CancellableBack returns false.
		/// </summary>
		public bool OnPopAllowed()
		{
			return true;
		}

		public bool CancellableBack()
		{
			return false;
		}

		#endregion
	}
}
