	/*
	 * Builds a settings page where the user picks, per notification category, whether to receive
	 * push, email and SMS messages, and can send a test message on each channel. The constructor
	 * clears the control state and calls BuildLayout, which first syncs the account profile from
	 * the server and then decides which channels are shown. It then builds the category grid and
	 * test section. The category switches, their "enable all" switches and the three enabled-id
	 * lists stay in sync through Toggled handlers and two guard flags. The Save button registers
	 * the choices with the push service and, for logged-in users, also saves them in the account
	 * preferences before popping the page.
	 */
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using WelvaVan.DataObjects.Account;
	using WelvaVan.DataObjects.Mail;
	using MobileApp.Common.ApiContainer;
	using MobileApp.Common.Enums;
	using MobileApp.Helpers;
	using MobileApp.Logic;
	using MobileApp.Logic.Service;
	using MobileApp.Ui.Container;
	using MobileApp.Ui.DefaultView;
	using MobileApp.Ui.Extension;
	using Newtonsoft.Json;
	using Xamarin.Forms;
	using MobileApp.Ui.Helper;
	using MobileApp.Logic.Platform.Hook;
	using MobileApp.Resources;

	namespace MobileApp.Ui.Pages
	{
		public class NotificationParametersPage : ContentPageExtended
		{
			#region Control parameters
			private const int ContentItemHeight = 40;
			private const int ContentPadding = 10;
			private const int ContentSpacing = 20;
			#endregion

			#region Control values
			PageBase pageBase;
			DesignStylePage currentDesignStylePage;
			bool emailEnabled = false;
			bool smsEnabled = false;
			/// <summary>
			/// Ids of the categories whose push switch is on; the email and SMS lists below work
			/// the same way. Each Toggled handler adds or removes one id, and "all" state is judged
			/// by comparing the list count with the category count, so an id must never be in a
			/// list twice.
			/// </summary>
			List<int> enabledNotifs = new List<int>();
			List<int> enabledEmails = new List<int>();
			List<int> enabledSms = new List<int>();
			DataContentNotificationCategory[] categories;
			Switch allNotifSwitch;
			Switch[] notifSwitches;
			Switch allEmailSwitch;
			Switch[] emailSwitches;
			Switch allSmsSwitch;
			Switch[] smsSwitches;
			/// <summary>
			/// Set while code changes an "enable all" switch to match the item switches, so that
			/// switch's own handler does not cascade back onto every item.
			/// </summary>
			bool automatedToggleAction;
			/// <summary>
			/// Set while an "enable all" switch cascades to its items, so each item handler still
			/// updates its list but skips re-syncing the master switch. All three channels share
			/// this one flag.
			/// </summary>
			bool allNotifToggleAction;
			StackLayoutDefault completeContainer;
			#endregion

			#region Constructor
			public NotificationParametersPage(PageAnimationType pageAnimation) : base(pageAnimation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
			{
				//Purge controls
				this.PurgeControls();

				//Compute current design
				this.currentDesignStylePage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

				//Title
				this.Title = UiHelper.FormatBarTitle(GlobalResources.NotificationParameters);

				//Init pageBase and Panel
				this.pageBase = new PageBase(this, true, this.currentDesignStylePage);

				//Prepar layout
				this.BuildLayout();
			}
			#endregion

			#region Methods
			/// <summary>
			/// Declared async void and called from the constructor, so the constructor returns at
			/// the first await. The page only shows the empty container until the profile call
			/// finishes and the sections are added.
			/// </summary>
			private async void BuildLayout()
			{
				//Load principal layout container
				this.completeContainer = new StackLayoutDefault()
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Padding = 0,
					Spacing = 0
				};
				// The panel is attached before the network call, so the page has content while the
				// profile sync is pending.
				this.Content = this.pageBase.PreparePanel(this.completeContainer);

				//Sync settings
				if (Settings.IsLoggedIn)
				{
					using (var client = new WelvaVanClient())
					{
						var request = new GetProfileRequest
						{
							DeviceId = UiHelper.DeviceId,
							Email = Settings.Account.Email,
							Token = Settings.Account.Token
						};
						ExternalApi.FillCommonPropertiesInRequest(request);

						var profileResponse = await client.GetProfile(request);
						// A non-null response overwrites the stored phone and preferences. The
						// email and SMS flags below then use the fresh phone number, and the
						// preference strings are read again in BuildCategoriesSection. A failed
						// sync only shows an alert, and the locally stored account is used as is.
						if (profileResponse != null)
						{
							var account = Settings.Account;
							account.Phone = profileResponse.Phone;
							account.Preferences = JsonConvert.DeserializeObject<AccountPreferences>(profileResponse.Preferences ?? string.Empty);
							Settings.Account = account;
						}
						else
						{
							await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.ProfileSynchronizationFailed, GlobalResources.Ok);
						}
					}
				}

				//Enable email/sms preferences
				this.emailEnabled = LogicState.CurrentDataContent.NotificationByEmailEnabled && Settings.IsLoggedIn && !String.IsNullOrEmpty(Settings.Account.Email);
				// A channel is offered only when three things hold: the content enables it, the
				// user is logged in, and the account has a non-empty address for it. These flags
				// must be set before the sections are built, because both builders read them to
				// decide which columns, switches and test buttons exist.
				this.smsEnabled = LogicState.CurrentDataContent.NotificationBySmsEnabled && Settings.IsLoggedIn && !String.IsNullOrEmpty(Settings.Account.Phone);
				
				//General design
				var categoriesSection = this.BuildCategoriesSection();
				var testSection = this.BuildTestSection();

				//Register button
				var registerButton = new ButtonViewDefault(this.currentDesignStylePage)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Start,
					Margin = new Thickness(0, 2),
					Button = { Text = GlobalResources.Save }
				};
				registerButton.Button.Command = new Command(async () =>
				{
					//Loading...
					this.pageBase.ShowWaiting();

					//Submit changes
					var notificationPreferences = this.enabledNotifs.Count > 0 ? String.Join<int>(";", this.enabledNotifs) : ";;";
					var emailPreferences = this.enabledEmails.Count > 0 ? String.Join<int>(";", this.enabledEmails) : ";;";
					var smsPreferences = this.enabledSms.Count > 0 ? String.Join<int>(";", this.enabledSms) : ";;";
					using (var pushApiClient = new PushApiClient())
					{
						await pushApiClient.Initialize();
						var registerResponse = await pushApiClient.Register(options: notificationPreferences, optionsEmail: emailPreferences, optionsSms: smsPreferences);
						// Failure is either no response or a response with errors. The alert shows
						// the first error message when one exists and the generic network error
						// otherwise.
						if (registerResponse == null || registerResponse.Errors.Count > 0)
						{
							await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, registerResponse != null && registerResponse.Errors != null && registerResponse.Errors.Count > 0 ? registerResponse.Errors[0].ErrorMessage : GlobalResources.NetworkError, GlobalResources.Ok);
						}
						else
						{
							// The push categories are stored locally as soon as registration
							// succeeds, even if the account save below fails.
							Settings.NotificationCategories = notificationPreferences;
							if (Settings.IsLoggedIn)
							{
								var account = Settings.Account;
								account.Preferences.NotificationCategories = notificationPreferences;
								account.Preferences.NotificationEmails = emailPreferences;
								account.Preferences.NotificationSms = smsPreferences;

								using (var client = new WelvaVanClient())
								{
									var savePreferencesRequest = new SavePreferencesRequest
									{
										DeviceId = UiHelper.DeviceId,
										Token = account.Token,
										Preferences = JsonConvert.SerializeObject(account.Preferences)
									};
									var savePreferencesResponse = await client.SavePreferences(savePreferencesRequest);
									// The updated account is written back to Settings only after
									// the server accepted the preferences. On failure the
									// in-memory copy was still changed, but Settings keeps its
									// previous value.
									if (savePreferencesResponse != null && !savePreferencesResponse.Errors.Any())
									{
										Settings.Account = account;
									}
									else
									{
										UiHelper.BeginInvokeOnMainThreadSafe(async () =>
										{
											await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, savePreferencesResponse != null && savePreferencesResponse.Errors.Count > 0 ? savePreferencesResponse.Errors[0].Message : GlobalResources.NetworkError, GlobalResources.Ok);

										});
									}
								}
							}
						}
					}

					//Hide loading process
					this.pageBase.HideWaiting();

					//Go backward in parameter page forced
					if (this.Navigation.NavigationStack.Count > 0)
					{
						// The page is popped whatever the outcome of registration or saving, once
						// the waiting indicator is hidden.
						await this.Navigation.PopAsync();
					}
				});
				
				//Add components
				var mainComponent = new StackLayoutDefault()
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Padding = this.currentDesignStylePage.PaddingPlatform,
					Spacing = ContentSpacing,
					Children = { categoriesSection, testSection }
				};
				var containerContent = new ScrollView
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.Fill,
					Padding = 0,
					Content = mainComponent
				};

				//Add body element
				this.completeContainer.Children.Add(registerButton);
				// The Save button is added before the scroll view, so it stays at the top of the
				// page above the scrolling sections.
				this.completeContainer.Children.Add(containerContent);

				//Hide loading process
				this.pageBase.HideWaiting();
			}

			/// <summary>
			/// Build categories section for layout
			/// </summary>
			private View BuildCategoriesSection()
			{
				//Headers
				var headerLabel = new StackLayout
				{
					HorizontalOptions = LayoutOptions.End,
					HeightRequest = NotificationParametersPage.ContentItemHeight,
					Orientation = StackOrientation.Horizontal,
					Children = 
					{
						new LabelViewDefault(this.currentDesignStylePage)
						{
							// The header sits at the End of the row so its column labels line up
							// over the switches, which are the last children of each category row.
							// Columns appear in the order Push, Email, SMS, the same order in
							// which BuildCategoryItem appends the switches.
							HorizontalOptions = LayoutOptions.Center,
							VerticalOptions = LayoutOptions.Center,
							Label = { Text = GlobalResources.Push, FontSize = 12, FontFamily = null }
						}
					}
				};

				//Main layout
				var categoriesLayout = new StackLayoutDefault
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Fill
				};
				this.categories = LogicState.CurrentDataContent.NotificationCategories;
				// With no categories the section is just a label, and the switch arrays stay null.
				// Saving then sends ";;" for all three channels because the enabled lists are
				// empty.
				if (!this.categories.Any())
				{
					//No category available
					return new LabelViewDefault(this.currentDesignStylePage)
					{
						Label = { Text = GlobalResources.NoCategory }
					};
				}

				//Toggle all
				this.notifSwitches = new Switch[this.categories.Length];
				// Each stored preference string is split into id strings. A missing account,
				// preference or value gives an empty list, so no category matches. All three
				// switch arrays are sized to the category count even when a channel is disabled.
				// In that case their slots stay null.
				var enabledNotifCategoriesSplitted = Settings.NotificationCategories?.Split(';')?.ToList() ?? new List<string>();
				this.emailSwitches = new Switch[this.categories.Length];
				var enabledEmailCategoriesSplitted = Settings.Account?.Preferences?.NotificationEmails?.Split(';')?.ToList() ?? new List<string>();
				this.smsSwitches = new Switch[this.categories.Length];
				var enabledSmsCategoriesSplitted = Settings.Account?.Preferences?.NotificationSms?.Split(';')?.ToList() ?? new List<string>();
				this.allNotifSwitch = new Switch();
				this.allNotifSwitch.Toggled += ((object sender, ToggledEventArgs args) =>
				{
					// Skipped when the item handlers are only aligning this switch with their
					// state, otherwise that alignment would force every item on or off.
					if (this.automatedToggleAction)
					{
						return;
					}

					this.allNotifToggleAction = true;

					//All Notif
					bool gActiveAll = args.Value;
					foreach (var sw in this.notifSwitches)
					{
						// Only switches whose state differs are flipped, so each id is added or
						// removed once per real change and the list keeps no duplicates.
						if (sw.IsToggled != gActiveAll)
						{
							sw.IsToggled = gActiveAll;
						}
					}

					this.allNotifToggleAction = false;
				});

				//Email switches
				if (this.emailEnabled)
				{
					headerLabel.Children.Add(new LabelViewDefault(this.currentDesignStylePage)
					{
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center,
						Label = { Text = GlobalResources.Email, FontSize = 12, FontFamily = null }
					});
					this.allEmailSwitch = new Switch();
					this.allEmailSwitch.Toggled += ((object sender, ToggledEventArgs args) =>
					{
						if (this.automatedToggleAction)
						{
							return;
						}

						// Uses the same shared flag as the push master, so the email item handlers
						// skip re-syncing while this cascade runs.
						this.allNotifToggleAction = true;

						//All Email
						bool gActiveAll = args.Value;
						foreach (var sw in this.emailSwitches)
						{
							if (sw.IsToggled != gActiveAll)
							{
								sw.IsToggled = gActiveAll;
							}
						}

						this.allNotifToggleAction = false;
					});
				}

				//SMS switches
				if (this.smsEnabled)
				{
					headerLabel.Children.Add(new LabelViewDefault(this.currentDesignStylePage)
					{
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center,
						Label = { Text = GlobalResources.SMS, FontSize = 12, FontFamily = null }
					});
					this.allSmsSwitch = new Switch();
					this.allSmsSwitch.Toggled += ((object sender, ToggledEventArgs args) =>
					{
						if (this.automatedToggleAction)
						{
							return;
						}

						// Same cascade as the push and email masters, applied to the SMS item
						// switches.
						this.allNotifToggleAction = true;

						//All SMS
						bool gActiveAll = args.Value;
						foreach (var sw in this.smsSwitches)
						{
							if (sw.IsToggled != gActiveAll)
							{
								sw.IsToggled = gActiveAll;
							}
						}

						this.allNotifToggleAction = false;
					});
				}

				categoriesLayout.Children.Add(headerLabel);
				// The "enable all" row reuses the item layout with the master switches. The email
				// and SMS masters are null when their channels are disabled, so those columns are
				// left out of the row.
				categoriesLayout.Children.Add(this.BuildCategoryItem(GlobalResources.EnableAll, this.allNotifSwitch, this.allEmailSwitch, this.allSmsSwitch));

				//Fill categories
				for (int iCategory = 0; iCategory < this.categories.Length; iCategory++)
				{
					// The category variable is declared inside the loop, so each Toggled closure
					// captures its own category id.
					DataContentNotificationCategory category = this.categories[iCategory];
					// Push is on when the category id is in the stored list. It is also on when
					// nothing was stored yet and the category is not private. Email and SMS have
					// no such default and are on only when listed.
					bool enabled = ((!category.IsPrivateCategory && String.IsNullOrEmpty(Settings.NotificationCategories)) || enabledNotifCategoriesSplitted.Any(c => c == category.Id.ToString()));
					bool enabledEmails = enabledEmailCategoriesSplitted.Any(c => c == category.Id.ToString());
					bool enabledSmss = enabledSmsCategoriesSplitted.Any(c => c == category.Id.ToString());
					if (enabled)
					{
						this.enabledNotifs.Add(category.Id);
					}
					if (enabledEmails)
					{
						this.enabledEmails.Add(category.Id);
					}
					if (enabledSmss)
					{
						this.enabledSms.Add(category.Id);
					}
					this.notifSwitches[iCategory] = new Switch { IsToggled = enabled };
					this.notifSwitches[iCategory].Toggled += ((object sender, ToggledEventArgs args) =>
					{
						//Add or remove count
						if (args.Value)
						{
							this.enabledNotifs.Add(category.Id);
						}
						else
						{
							this.enabledNotifs.Remove(category.Id);
						}


						// The list has already been updated at this point. Only the master re-sync
						// is skipped during a cascade.
						if (this.allNotifToggleAction)
						{
							return;
						}

						//Change ALL toogle if necessary
						var toggled = this.categories.Length == this.enabledNotifs.Count;
						if (this.allNotifSwitch.IsToggled != toggled)
						{
							this.automatedToggleAction = true;
							this.allNotifSwitch.IsToggled = toggled;
							this.automatedToggleAction = false;
						}
					});
					// The email slot is filled only when the channel is enabled.
					// BuildCategoryItem(int) checks the same flag before reading the array.
					if (this.emailEnabled)
					{
						this.emailSwitches[iCategory] = new Switch { IsToggled = enabledEmails };
						this.emailSwitches[iCategory].Toggled += ((object sender, ToggledEventArgs args) =>
						{
							//Add or remove count
							if (args.Value)
							{
								this.enabledEmails.Add(category.Id);
							}
							else
							{
								this.enabledEmails.Remove(category.Id);
							}

							if (this.allNotifToggleAction)
							{
								return;
							}

							//Change ALL toogle if necessary
							var toggled = this.categories.Length == this.enabledEmails.Count;
							if (this.allEmailSwitch.IsToggled != toggled)
							{
								this.automatedToggleAction = true;
								this.allEmailSwitch.IsToggled = toggled;
								this.automatedToggleAction = false;
							}
						});
					}
					if (this.smsEnabled)
					{
						this.smsSwitches[iCategory] = new Switch { IsToggled = enabledSmss };
						this.smsSwitches[iCategory].Toggled += ((object sender, ToggledEventArgs args) =>
						{
							//Add or remove count
							if (args.Value)
							{
								this.enabledSms.Add(category.Id);
							}
							else
							{
								this.enabledSms.Remove(category.Id);
							}

							if (this.allNotifToggleAction)
							{
								return;
							}

							//Change ALL toogle if necessary
							var toggled = this.categories.Length == this.enabledSms.Count;
							if (this.allSmsSwitch.IsToggled != toggled)
							{
								this.automatedToggleAction = true;
								this.allSmsSwitch.IsToggled = toggled;
								this.automatedToggleAction = false;
							}
						});
					}

					categoriesLayout.Children.Add(this.BuildCategoryItem(iCategory));
				}

				// Aligns each master with the loaded item states. A new Switch starts off, so
				// assigning true only asks the cascade to turn on items that are already all on,
				// and no item state changes. The master handler itself clears allNotifToggleAction
				// when it ends, so the flag can be false before the email and SMS masters are set.
				this.allNotifToggleAction = true;
				this.allNotifSwitch.IsToggled = this.categories.Length == this.enabledNotifs.Count;
				// The email and SMS masters exist only when their channel is enabled.
				if (this.allEmailSwitch != null)
				{
					this.allEmailSwitch.IsToggled = this.categories.Length == this.enabledEmails.Count;
				}
				if (this.allSmsSwitch != null)
				{
					this.allSmsSwitch.IsToggled = this.categories.Length == this.enabledSms.Count;
				}
				this.allNotifToggleAction = false;

				return categoriesLayout;
			}

			/// <summary>
			/// Build test section for layout
			/// </summary>
			private View BuildTestSection()
			{
				//Main layout
				var testLayout = new StackLayoutDefault
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemBackgroundColorReal),
					Padding = NotificationParametersPage.ContentPadding,
					Spacing = NotificationParametersPage.ContentSpacing
				};

				//Test buttons
				var buttonsLayout = new StackLayoutDefault
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Start,
					Orientation = StackOrientation.Horizontal,
					Spacing = 2
				};
				// Sends a push test through a freshly initialized push client.
				var pushButton = new ButtonViewDefault(this.currentDesignStylePage)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Start,
					Button = { Text = GlobalResources.Push }
				};
				// After the test call the button is disabled whatever happened, and the
				// confirmation alert is shown without checking a result. No result is read from
				// TestNotification.
				pushButton.Button.Command = new Command(async () =>
				{
					using (var pushApiClient = new PushApiClient())
					{
						await pushApiClient.Initialize();
						await pushApiClient.TestNotification();
					}

					//Disable button for now
					pushButton.Button.IsEnabled = false;

					//Push confirmation
					this.ShowTestConfirmation();
				});
				buttonsLayout.Children.Add(pushButton);

				//Check notification permission
				INotificationHook notificationHook = DependencyService.Get<INotificationHook>();
				// The explanation and the authorize button are shown only when a platform hook is
				// registered and reports that permission is missing. They are added before the
				// title, so they appear at the top of the test section.
				if (notificationHook != null && !notificationHook.IsPermissionGranted())
				{
					var testLabel = new LabelViewDefault(this.currentDesignStylePage)
					{
						HorizontalOptions = LayoutOptions.StartAndExpand,
						VerticalOptions = LayoutOptions.Center,
						BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemBackgroundColorReal),
						Label = { TextColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemTitleTextColor), Text = GlobalResources.PushAuthorizeInfo, FontSize = 15 }
					};
					testLayout.Children.Add(testLabel);

					var authorizeNotification = new ButtonViewDefault(this.currentDesignStylePage)
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Start,
						Button = { Text = GlobalResources.PushAuthorizeAction }
					};
					authorizeNotification.Button.Command = new Command(() =>
					{
						notificationHook.AskPermission();
					});
					testLayout.Children.Add(authorizeNotification);
				}

				//Add button test
				if (this.emailEnabled)
				{
					var emailButton = new ButtonViewDefault(this.currentDesignStylePage)
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Start,
						Button = { Text = GlobalResources.Email }
					};
					emailButton.Button.Command = new Command(async () =>
					{
						using (var telmerixApiClient = new WelvaVanClient())
						{
							var createMobileAppEmailRequest = new CreateMobileAppEmailRequest
							{
								DeviceId = UiHelper.DeviceId,
								Subject = GlobalResources.Test_EmailSubject,
								Body = GlobalResources.Test_EmailContent,
								Email = Settings.Account?.Email
							};
							// The button is disabled after the response arrives, whether it
							// succeeded or failed, so each channel can be tested once per page
							// visit. An error shows the first error message, or the network error
							// when there is no response.
							var createMobileAppEmailResponse = await telmerixApiClient.CreateMobileAppEmail(createMobileAppEmailRequest);
							emailButton.Button.IsEnabled = false;
							if (createMobileAppEmailResponse != null && createMobileAppEmailResponse.Errors.Count == 0)
							{
								//Push confirmation
								this.ShowTestConfirmation();
							}
							else
							{
								UiHelper.BeginInvokeOnMainThreadSafe(async () =>
								{
									await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, createMobileAppEmailResponse != null && createMobileAppEmailResponse.Errors.Count > 0 ? createMobileAppEmailResponse.Errors[0].Message : GlobalResources.NetworkError, GlobalResources.Ok);
								});
							}
						}
					});
					buttonsLayout.Children.Add(emailButton);
				}

				//Add button test
				if (this.smsEnabled)
				{
					var smsButton = new ButtonViewDefault(this.currentDesignStylePage)
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Start,
						Button = { Text = GlobalResources.SMS }
					};
					smsButton.Button.Command = new Command(async () =>
					{
						using (var telmerixApiClient = new WelvaVanClient())
						{
							var createMobileAppSmsRequest = new CreateMobileAppSmsRequest
							{
								DeviceId = UiHelper.DeviceId,
								Message = GlobalResources.Test_SmsContent,
								Email = Settings.Account?.Email
							};
							// Mirrors the email test: the request carries the account email rather
							// than the phone, and the button is disabled after any response.
							var createMobileAppSmsResponse = await telmerixApiClient.CreateMobileAppSms(createMobileAppSmsRequest);
							smsButton.Button.IsEnabled = false;
							if (createMobileAppSmsResponse != null && createMobileAppSmsResponse.Errors.Count == 0)
							{
								//Push confirmation
								this.ShowTestConfirmation();
							}
							else
							{
								UiHelper.BeginInvokeOnMainThreadSafe(async () =>
								{
									await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, createMobileAppSmsResponse != null && createMobileAppSmsResponse.Errors.Count > 0 ? createMobileAppSmsResponse.Errors[0].Message : GlobalResources.NetworkError, GlobalResources.Ok);
								});
							}
						}
					});
					buttonsLayout.Children.Add(smsButton);
				}

				//Title
				var titleLabel = new LabelViewDefault(this.currentDesignStylePage)
				{
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					VerticalOptions = LayoutOptions.Center,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemBackgroundColorReal),
					Label = { TextColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemTitleTextColor), FontSize = DesignStyleHelper.TextSizePlatform("Default", typeof(Label)), Text = GlobalResources.NotificationParameters_TestSectionTitle }
				};
				testLayout.Children.Add(titleLabel);

				//Add buttons layout
				testLayout.Children.Add(buttonsLayout);

				//Test information
				if (this.emailEnabled)
				{
					// Shows the address the email test targets, or "-" when there is no account
					// email.
					var emailLabel = new LabelViewDefault(this.currentDesignStylePage)
					{
						HorizontalOptions = LayoutOptions.StartAndExpand,
						VerticalOptions = LayoutOptions.Center,
						BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemBackgroundColorReal),
						Label = { TextColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemTitleTextColor), Text = GlobalResources.YourEmail + ": " + (Settings.Account?.Email ?? "-") }
					};
					testLayout.Children.Add(emailLabel);
				}

				//Test information
				if (this.smsEnabled)
				{
					var smsLabel = new LabelViewDefault(this.currentDesignStylePage)
					{
						HorizontalOptions = LayoutOptions.StartAndExpand,
						VerticalOptions = LayoutOptions.Center,
						BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemBackgroundColorReal),
						Label = { TextColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemTitleTextColor), Text = GlobalResources.YourPhone + ": " + (Settings.Account?.Phone ?? "-") }
					};
					testLayout.Children.Add(smsLabel);
				}

				//Global with border
				if (this.currentDesignStylePage.List.ItemHasBorder)
				{
					// The grid's background is the border color, and its padding of 2 leaves that
					// color visible as a 2-unit frame around the test layout.
					var testGlobalView = new Grid
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Fill,
						BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStylePage.List.ItemBorderColor),
						Padding = 2
					};
					testGlobalView.Children.Add(testLayout);
					return testGlobalView;
				}

				//Global without border
				return testLayout;
			}

			/// <summary>
			/// Build category item by index
			/// </summary>
			private View BuildCategoryItem(int itemIndex)
			{
				Switch emailSwitch = null;
				Switch smsSwitch = null;
				// The arrays are sized to the category count, and this overload runs only when
				// categories exist, so the Any checks pass whenever the channel is enabled. A
				// disabled channel leaves its switch null, and the row then omits that column.
				if (this.emailEnabled && this.emailSwitches.Any())
				{
					emailSwitch = this.emailSwitches[itemIndex];
				}
				if (this.smsEnabled && this.smsSwitches.Any())
				{
					smsSwitch = this.smsSwitches[itemIndex];
				}
				// The push switch is always passed. It was created for every index in the fill
				// loop before this call.
				return this.BuildCategoryItem(this.categories[itemIndex].Name, this.notifSwitches[itemIndex], emailSwitch, smsSwitch);
			}

			/// <summary>
			/// Build category item with name & switch
			/// </summary>
			private View BuildCategoryItem(string name, Switch toggle, Switch emailToggle = null, Switch smsToggle = null)
			{
				//Item
				var itemContainer = new StackLayoutDefault
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HeightRequest = NotificationParametersPage.ContentItemHeight,
					Orientation = StackOrientation.Horizontal,
					Children =
					{
						new LabelViewDefault(this.currentDesignStylePage)
						{
							// The label expands at the start so the switches are pushed to the
							// right edge under the header labels.
							HorizontalOptions = LayoutOptions.StartAndExpand,
							VerticalOptions = LayoutOptions.Center,
							Label = { Text = name }
						},
						toggle
					}
				};
				if (emailToggle != null)
				{
					itemContainer.Children.Add(emailToggle);
				}
				if (smsToggle != null)
				{
					itemContainer.Children.Add(smsToggle);
				}
				return itemContainer;
			}

			/// <summary>
			/// Purge all control references
			/// </summary>
			private void PurgeControls()
			{
				// Clears references and lists so the builders start from an empty state. The
				// enabled lists must be empty before the fill loop adds the loaded ids, or the
				// count comparisons would be off.
				this.allNotifSwitch = null;
				this.allEmailSwitch = null;
				this.allSmsSwitch = null;
				this.notifSwitches = null;
				this.emailSwitches = null;
				this.smsSwitches = null;
				this.enabledNotifs.Clear();
				this.enabledEmails.Clear();
				this.enabledSms.Clear();
			}

			/// <summary>
			/// Show a test confirmation
			/// </summary>
			private async void ShowTestConfirmation()
			{
				// Async void, so callers continue at once and the alert completes on its own.
				await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.TestSuccessfullySent, GlobalResources.Ok);
			}
			#endregion
		}
	}
