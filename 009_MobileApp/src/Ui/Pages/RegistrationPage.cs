/*
 * Shows a form that either creates a new account or edits the logged-in one. The first constructor
 * sets create mode, and the second leaves isNewUser false and fills the form from a profile
 * request. BuildLayout reads isNewUser and element to decide which entries exist, and it stores
 * them in fields that the profile fill and RegisterButtonClicked later read, so those two must run
 * before it. RegisterButtonClicked checks the inputs and sends one register request. It stores the
 * returned account in Settings, registers with the push service again and then navigates. The
 * IApiCallerDone callbacks mostly pass waiting-state handling on to pageBase.
 */
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Account;
using WelvaVan.DataObjects.Enums;
using WelvaVan.DataObjects.Mail;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Helper;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
	/// <summary>
	/// One page serves two modes, chosen by which constructor runs. Every optional entry field
	/// stays null unless its element flag turned it on in BuildLayout, so any code that reads one
	/// needs the same flag check or a null check.
	/// </summary>
	public class RegistrationPage : ContentPageExtended, IApiCallerDone
	{
		/// <summary>
		/// Configuration element whose Registration*Enabled and PrivilegeToken flags decide which
		/// optional fields are built and sent. In account mode it stays null when no matching page
		/// is found, and then only email and password fields appear.
		/// </summary>
		private DataContentPageElement element;

		private PageBase pageBase;

		private DesignStylePage currentDesignStyle;

		/// <summary>
		/// Number of container children right after the password block, which is the index where
		/// the optional profile fields begin.
		/// </summary>
		private int firstContentFieldPosition = -1;

		/// <summary>
		/// Binding context of container; its ChangePasswordActive property drives the visibility of
		/// the three password views in account mode.
		/// </summary>
		private RegistrationViewModel viewModel;

		private StackLayout completeContainer;

		private StackLayoutDefault container;

		private LabelViewDefault informationText;

		private Switch toggleChangePassword;

		private LabelViewDefault errorLabel;

		/// <summary>
		/// Holds the gender options and the selected radio index, where -1 means nothing is
		/// selected; RegisterButtonClicked reads the gender from it.
		/// </summary>
		private SexSelector sexSelector;

		private BindableRadioGroup sex;

		private Entry firstNameEntry;

		private Entry lastNameEntry;

		private DatePicker birthdatePicker;

		private Entry phoneEntry;

		private Entry addressEntry;

		private Entry streetNumberEntry;

		private Entry addressInformationEntry;

		private Entry postalCodeEntry;

		private Entry cityEntry;

		private Entry userEmailEntry;

		/// <summary>
		/// Kept as the whole view, not its Entry, so the profile fill can remove it from container;
		/// RegisterButtonClicked then uses Contains to tell whether a current password is still
		/// required.
		/// </summary>
		private EntryViewDefault userPassword;

		private Entry userNewPasswordEntry;

		private Entry userConfirmationPasswordEntry;

		private Entry privilegeTokenEntry;

		/// <summary>
		/// Set to true only by the first constructor; the second leaves it false, which switches
		/// BuildLayout and validation to account-edit behaviour.
		/// </summary>
		private bool isNewUser;

		/// <summary>
		/// Used only after a successful registration by a user who was not logged in: true pops two
		/// pages instead of reloading the main page.
		/// </summary>
		private bool noReloadOfContent;

		private ButtonViewDefault validatePhoneButton;

		private ButtonViewDefault deleteAccount;

		/// <summary>
		/// Create mode: builds the form from the given element and then queues PrepareRegistration
		/// on the main thread.
		/// </summary>
		public RegistrationPage(DataContentPageElement element, PageAnimationType pageAnimation, bool noReloadOfContent, IDictionary<string, object> additionalParameters = null)
			: base(pageAnimation, element.DesignStylePageSafe())
		{
			// Both flags must be set before BuildLayout runs below, because BuildLayout branches
			// on isNewUser.
			this.noReloadOfContent = noReloadOfContent;
			isNewUser = true;
			this.element = element ?? throw new ArgumentNullException("element");
			currentDesignStyle = element.DesignStylePageSafe();
			pageBase = new PageBase(this, true, currentDesignStyle);
			sexSelector = new SexSelector();
			base.Title = UiHelper.FormatBarTitle(GlobalResources.Login_Register, currentDesignStyle);
			// BuildLayout also assigns every field reference, so anything that reads the entries
			// must come after this line.
			base.Content = pageBase.PreparePanel(BuildLayout(), false);
			base.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);
			Device.BeginInvokeOnMainThread(async delegate
			{
				await PrepareRegistration(additionalParameters);
			});
		}

		/// <summary>
		/// Account mode: if the user is not logged in, it returns before any layout is built, which
		/// leaves the page empty and every field null.
		/// </summary>
		public RegistrationPage(PageAnimationType pageAnimation)
			: base(pageAnimation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
		{
			if (!Settings.IsLoggedIn)
			{
				return;
			}
			// Finds the configuration element in the first page that either has Type 23 itself or
			// has a Login-type element among its children. The break keeps the first match.
			foreach (DataContentPage currentDataContentPage in LogicState.CurrentDataContent.FilteredPages)
			{
				if (currentDataContentPage.Element == null)
				{
					continue;
				}
				if (currentDataContentPage.Element.Type == 23)
				{
					element = currentDataContentPage.Element;
					break;
				}
				if (currentDataContentPage.Element.Childs != null)
				{
					DataContentPageElement dataContentPageElement = NavigationHelper.PageElementByType(ElementType.Login, currentDataContentPage.Element.Childs);
					if (dataContentPageElement != null)
					{
						element = dataContentPageElement;
						break;
					}
				}
			}
			// Linkable pages are searched the same way only when the filtered pages gave no match.
			if (element == null)
			{
				foreach (DataContentPage filteredLinkablePage in LogicState.CurrentDataContent.FilteredLinkablePages)
				{
					if (filteredLinkablePage.Element == null)
					{
						continue;
					}
					if (filteredLinkablePage.Element.Type == 23)
					{
						element = filteredLinkablePage.Element;
						break;
					}
					if (filteredLinkablePage.Element.Childs != null)
					{
						DataContentPageElement dataContentPageElement2 = NavigationHelper.PageElementByType(ElementType.Login, filteredLinkablePage.Element.Childs);
						if (dataContentPageElement2 != null)
						{
							element = dataContentPageElement2;
							break;
						}
					}
				}
			}
			// Without an element, the content-wide default page style is used for colours and
			// padding.
			if (element != null)
			{
				currentDesignStyle = element.DesignStylePageSafe();
			}
			else
			{
				currentDesignStyle = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
			}
			pageBase = new PageBase(this, true, currentDesignStyle);
			sexSelector = new SexSelector();
			base.Title = UiHelper.FormatBarTitle(GlobalResources.Account, currentDesignStyle);
			base.Content = pageBase.PreparePanel(BuildLayout(), true);
			base.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);
			// OnAppearing is called here directly so the profile request below runs with pageBase
			// already prepared.
			pageBase.OnAppearing();
			// Loads the current profile on the main thread and copies each returned value into
			// whichever entries BuildLayout created.
			Device.BeginInvokeOnMainThread(async delegate
			{
				GetProfileRequest request;
				using (WelvaVanClient client = new WelvaVanClient())
				{
					request = new GetProfileRequest
					{
						DeviceId = UiHelper.DeviceId,
						Email = Settings.Account.Email,
						Token = Settings.Account.Token
					};
					ExternalApi.FillCommonPropertiesInRequest(request);
					GetProfileResponse account = await client.GetProfile(request);
					// A null response, or a first error with code -2, is shown as a network error
					// and stops before any field is filled.
					if (account == null || (account.Errors.Count > 0 && account.Errors[0].Code == -2))
					{
						await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
						return;
					}
					// Other errors are only shown, and filling goes on with whatever data the
					// response carries.
					if (account.Errors.Count > 0)
					{
						await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, account.Errors[0].Message, GlobalResources.Ok);
					}
					if (sexSelector != null)
					{
						// Maps the stored gender to a radio index: Gender 1 gives 0, 2 gives 1,
						// and any other value gives -1 (no selection). This matches the
						// Male-then-Female order that SexSelector adds its options in.
						sexSelector.SelectedIndex = (account.Gender == 1) ? 0 : ((account.Gender == 2) ? 1 : (-1));
					}
					// The null checks are needed because each entry exists only when its element
					// flag was on in BuildLayout.
					if (firstNameEntry != null)
					{
						firstNameEntry.Text = account.FirstName;
					}
					if (lastNameEntry != null)
					{
						lastNameEntry.Text = account.LastName;
					}
					if (birthdatePicker != null && account.Birthdate.HasValue)
					{
						birthdatePicker.Date = account.Birthdate.Value;
					}
					if (addressEntry != null && account.Address != null)
					{
						addressEntry.Text = account.Address;
					}
					if (streetNumberEntry != null && account.StreetNumber != null)
					{
						streetNumberEntry.Text = account.StreetNumber;
					}
					if (addressInformationEntry != null && account.AddressInformation != null)
					{
						addressInformationEntry.Text = account.AddressInformation;
					}
					if (postalCodeEntry != null && account.PostalCode != null)
					{
						postalCodeEntry.Text = account.PostalCode;
					}
					if (cityEntry != null && account.City != null)
					{
						cityEntry.Text = account.City;
					}
					if (phoneEntry != null && account.Phone != null)
					{
						phoneEntry.Text = account.Phone;
					}
					if (userEmailEntry != null && account.Email != null)
					{
						userEmailEntry.Text = account.Email;
					}
					// An account without a password loses the current-password view, so the
					// Contains check in RegisterButtonClicked stops requiring one.
					if (userPassword != null && !account.HasPassword)
					{
						container.Children.Remove(userPassword);
					}
					// Only an explicit true makes the delete button visible and wires it up;
					// otherwise it stays hidden as BuildLayout created it.
					if (account.CanDelete == true)
					{
						// The handler is attached here, not in BuildLayout, because it needs
						// DeleteConfirm from the response. An empty DeleteConfirm deletes without
						// asking.
						deleteAccount.Button.Clicked += async delegate
						{
							if (!string.IsNullOrEmpty(account.DeleteConfirm) && !(await DisplayAlert(GlobalResources.GlobalConfirm, account.DeleteConfirm, GlobalResources.Yes, GlobalResources.No)))
							{
								return;
							}
							pageBase.ShowWaiting();
							await LogicHelper.DeleteAccount();
						};
						deleteAccount.IsVisible = true;
					}
				}
				pageBase.HideWaiting();
			});
		}

		private async Task PrepareRegistration(IDictionary<string, object> additionalParameters)
		{
		}

		public override void PageActivatedAfterChildPop()
		{
			base.PageActivatedAfterChildPop();
		}

		/// <summary>
		/// Builds the form top to bottom. First come the info and error labels, then in account
		/// mode the delete and logout buttons. Next are the email field, the change-password row in
		/// account mode, and the current, new and confirm password views. The optional sex, name,
		/// birthdate, phone, address and token fields follow. The submit button sits outside the
		/// ScrollView so it stays below the scrolling fields.
		/// </summary>
		private View BuildLayout()
		{
			DesignStylePage pageDefault = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
			bool visible = true;
			bool visible2 = true;
			// Time-clock mode hides both the change-password row and the submit button.
			if (ObvaDexManager.IsTimeClockMode)
			{
				visible = false;
				visible2 = false;
			}
			// Collects entries in display order so the next-focus chain at the end follows the
			// visible field order.
			List<Entry> list = new List<Entry>();
			completeContainer = new StackLayoutDefault
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = pageDefault.PaddingPlatform,
				Spacing = 0.0
			};
			container = new StackLayoutDefault
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Spacing = 1.0
			};
			// Starts with ChangePasswordActive false, so the bound password views start hidden in
			// account mode.
			viewModel = new RegistrationViewModel
			{
				ChangePasswordActive = false
			};
			container.BindingContext = viewModel;
			informationText = new LabelViewDefault(currentDesignStyle)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Label = 
				{
					FontSize = 15.0,
					FontAttributes = FontAttributes.Bold
				}
			};
			container.Children.Add(informationText);
			errorLabel = new LabelViewDefault(currentDesignStyle)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false,
				Label = 
				{
					TextColor = Color.Red
				}
			};
			container.Children.Add(errorLabel);
			EntryViewDefault entryViewDefault = new EntryViewDefault(currentDesignStyle)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			entryViewDefault.Entry.BackgroundColor = Color.White;
			entryViewDefault.Entry.Keyboard = Keyboard.Email;
			entryViewDefault.Entry.Placeholder = GlobalResources.Form_EmailPlaceholder;
			userEmailEntry = entryViewDefault.Entry;
			// Account mode shows the stored email with the entry disabled, so
			// RegisterButtonClicked sends the logged-in email.
			if (!isNewUser)
			{
				entryViewDefault.Entry.Text = Settings.Account.Email;
				entryViewDefault.Entry.IsEnabled = false;
				// Starts hidden; only a profile response with CanDelete true makes it visible.
				deleteAccount = new ButtonViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.Fill,
					Button = 
					{
						Text = GlobalResources.DeleteAccount
					},
					IsVisible = false
				};
				container.Children.Add(deleteAccount);
				ButtonViewDefault buttonViewDefault = new ButtonViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.Fill,
					Button = 
					{
						Text = GlobalResources.Logout
					}
				};
				buttonViewDefault.Button.BackgroundColor = buttonViewDefault.Button.BackgroundColor;
				buttonViewDefault.Button.Command = new Command(() =>
				{
					LogoutButtonClicked(this, null);
				});
				container.Children.Add(buttonViewDefault);
			}
			// The current-password view starts hidden. In create mode no binding is set on it, so
			// it stays hidden and only the new and confirm entries show.
			EntryViewDefault entryViewDefault2 = new EntryViewDefault(currentDesignStyle)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false
			};
			entryViewDefault2.Entry.BackgroundColor = Color.White;
			entryViewDefault2.Entry.IsPassword = true;
			entryViewDefault2.Entry.Placeholder = GlobalResources.Password;
			userPassword = entryViewDefault2;
			EntryViewDefault entryViewDefault3 = new EntryViewDefault(currentDesignStyle)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			entryViewDefault3.Entry.BackgroundColor = Color.White;
			entryViewDefault3.Entry.IsPassword = true;
			// The same entry is labelled "new password" when editing an account and "password"
			// when creating one.
			entryViewDefault3.Entry.Placeholder = ((!isNewUser) ? GlobalResources.NewPassword : GlobalResources.Password);
			userNewPasswordEntry = entryViewDefault3.Entry;
			EntryViewDefault entryViewDefault4 = new EntryViewDefault(currentDesignStyle)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			entryViewDefault4.Entry.BackgroundColor = Color.White;
			entryViewDefault4.Entry.IsPassword = true;
			entryViewDefault4.Entry.Placeholder = GlobalResources.Register_ConfirmPasswordPlaceholder;
			userConfirmationPasswordEntry = entryViewDefault4.Entry;
			container.Children.Add(entryViewDefault);
			// Only account mode binds the three password views to the toggle, so in create mode
			// the new and confirm entries stay visible.
			if (!isNewUser)
			{
				toggleChangePassword = new Switch();
				toggleChangePassword.Toggled += ChangePassword_Toggled;
				entryViewDefault2.SetBinding(VisualElement.IsVisibleProperty, "ChangePasswordActive");
				entryViewDefault3.SetBinding(VisualElement.IsVisibleProperty, "ChangePasswordActive");
				entryViewDefault4.SetBinding(VisualElement.IsVisibleProperty, "ChangePasswordActive");
				StackLayoutDefault stackLayoutDefault = new StackLayoutDefault
				{
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(0.0, 15.0),
					IsVisible = visible
				};
				LabelViewDefault labelViewDefault = new LabelViewDefault(currentDesignStyle)
				{
					Label = 
					{
						Text = GlobalResources.ChangePassword,
						FontSize = 15.0
					},
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				stackLayoutDefault.Children.Add(toggleChangePassword);
				stackLayoutDefault.Children.Add(labelViewDefault);
				container.Children.Add(stackLayoutDefault);
			}
			container.Children.Add(entryViewDefault2);
			container.Children.Add(entryViewDefault3);
			container.Children.Add(entryViewDefault4);
			list.Add(entryViewDefault.Entry);
			list.Add(entryViewDefault2.Entry);
			list.Add(entryViewDefault3.Entry);
			list.Add(entryViewDefault4.Entry);
			// Example: in create mode the children so far are the info label, error label, email
			// and three password views, which gives 6.
			firstContentFieldPosition = container.Children.Count;
			if (element != null && element.RegistrationSexEnabled)
			{
				sex = new BindableRadioGroup
				{
					VerticalOptions = LayoutOptions.Start,
					TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Text.TextColor),
					BindingContext = sexSelector,
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(0.0, 8.0)
				};
				sex.CheckedChanged += Sex_CheckedChanged;
				// Items come from the selector's dictionary values, and the selected index is
				// bound to the selector; Sex_CheckedChanged writes the index back as well.
				sex.SetBinding(BindableRadioGroup.ItemsSourceProperty, "AllSexes.Values");
				sex.SetBinding(BindableRadioGroup.SelectedIndexProperty, "SelectedIndex");
				ContentView contentView = new ContentView
				{
					Content = sex
				};
				contentView.Padding = currentDesignStyle.PaddingPlatform;
				contentView.HorizontalOptions = LayoutOptions.FillAndExpand;
				contentView.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Text.TextBackgroundColorReal(currentDesignStyle.Background.BackgroundColor));
				ContentView view = contentView;
				container.Children.Add(view);
			}
			if (element != null && element.RegistrationNameEnabled)
			{
				EntryViewDefault entryViewDefault5 = new EntryViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				entryViewDefault5.Entry.BackgroundColor = Color.White;
				entryViewDefault5.Entry.Placeholder = GlobalResources.Form_FirstnamePlaceholder;
				firstNameEntry = entryViewDefault5.Entry;
				EntryViewDefault entryViewDefault6 = new EntryViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				entryViewDefault6.Entry.BackgroundColor = Color.White;
				entryViewDefault6.Entry.Placeholder = GlobalResources.Form_LastnamePlaceholder;
				lastNameEntry = entryViewDefault6.Entry;
				container.Children.Add(entryViewDefault5);
				container.Children.Add(entryViewDefault6);
				list.Add(entryViewDefault5.Entry);
				list.Add(entryViewDefault6.Entry);
			}
			if (element != null && element.RegistrationBirthdateEnabled)
			{
				birthdatePicker = new DatePickerExtended
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Margin = UiConstants.DefaultTextPadding,
					Format = Languages.CultureForLanguage(Settings.CurrentLanguage).DateTimeFormat.ShortDatePattern
				};
				container.Children.Add(new LabelViewDefault(currentDesignStyle)
				{
					Label = 
					{
						Text = GlobalResources.Form_Birthdate
					}
				});
				container.Children.Add(birthdatePicker);
			}
			// The phone field appears when phone registration or SMS notification is enabled.
			// RegisterButtonClicked uses the same condition, so phoneEntry exists whenever it is
			// read.
			if (element != null && (element.RegistrationPhoneEnabled || LogicState.CurrentDataContent.NotificationBySmsEnabled))
			{
				EntryViewDefault entryViewDefault7 = new EntryViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				entryViewDefault7.Entry.BackgroundColor = Color.White;
				entryViewDefault7.Entry.Keyboard = Keyboard.Telephone;
				entryViewDefault7.Entry.Placeholder = GlobalResources.Form_PhonePlaceholder;
				phoneEntry = entryViewDefault7.Entry;
				container.Children.Add(entryViewDefault7);
				list.Add(entryViewDefault7.Entry);
			}
			if (element != null && element.RegistrationAddressEnabled)
			{
				EntryViewDefault entryViewDefault8 = new EntryViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				entryViewDefault8.Entry.BackgroundColor = Color.White;
				entryViewDefault8.Entry.Placeholder = GlobalResources.Form_Address;
				addressEntry = entryViewDefault8.Entry;
				EntryViewDefault entryViewDefault9 = new EntryViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				entryViewDefault9.Entry.BackgroundColor = Color.White;
				entryViewDefault9.Entry.Placeholder = GlobalResources.Form_StreetNumer;
				streetNumberEntry = entryViewDefault9.Entry;
				EntryViewDefault entryViewDefault10 = new EntryViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				entryViewDefault10.Entry.BackgroundColor = Color.White;
				entryViewDefault10.Entry.Placeholder = GlobalResources.Form_AddressInformation;
				addressInformationEntry = entryViewDefault10.Entry;
				EntryViewDefault entryViewDefault11 = new EntryViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				entryViewDefault11.Entry.BackgroundColor = Color.White;
				entryViewDefault11.Entry.Placeholder = GlobalResources.Register_PostalCodePlaceholder;
				postalCodeEntry = entryViewDefault11.Entry;
				EntryViewDefault entryViewDefault12 = new EntryViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				entryViewDefault12.Entry.BackgroundColor = Color.White;
				entryViewDefault12.Entry.Placeholder = GlobalResources.Register_CityPlaceholder;
				cityEntry = entryViewDefault12.Entry;
				container.Children.Add(entryViewDefault8);
				list.Add(entryViewDefault8.Entry);
				container.Children.Add(entryViewDefault11);
				list.Add(entryViewDefault11.Entry);
				container.Children.Add(entryViewDefault12);
				list.Add(entryViewDefault12.Entry);
			}
			// The label reads Create or Save by mode, and IsVisible is false in time-clock mode.
			ButtonViewDefault buttonViewDefault2 = new ButtonViewDefault(currentDesignStyle)
			{
				HorizontalOptions = LayoutOptions.Fill,
				IsVisible = visible2,
				Button = 
				{
					Text = (isNewUser ? GlobalResources.Create : GlobalResources.Save)
				}
			};
			buttonViewDefault2.Button.Command = new Command(() =>
			{
				RegisterButtonClicked(this, null);
			});
			// The token placeholder comes from the element and falls back to the generic resource
			// text when it is null or empty.
			if (element != null && element.PrivilegeTokenEnabled)
			{
				EntryViewDefault entryViewDefault13 = new EntryViewDefault(currentDesignStyle)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				entryViewDefault13.Entry.BackgroundColor = Color.White;
				entryViewDefault13.Entry.Placeholder = ((string.IsNullOrEmpty(element.PrivilegeTokenPlaceholder)) ? GlobalResources.PrivilegeTokenDefaultPlaceholder : element.PrivilegeTokenPlaceholder);
				privilegeTokenEntry = entryViewDefault13.Entry;
				container.Children.Add(entryViewDefault13);
				list.Add(entryViewDefault13.Entry);
			}
			// Chains the collected entries so that moving to the next field follows list order and
			// the last one leads to the submit button.
			UiHelper.ImplementNextFocus(list, buttonViewDefault2.Button);
			completeContainer.Children.Add(new ScrollView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				Content = container
			});
			completeContainer.Children.Add(buttonViewDefault2);
			return completeContainer;
		}

		/// <summary>
		/// Copies the switch state into the view model, which shows or hides the three bound
		/// password views.
		/// </summary>
		private void ChangePassword_Toggled(object sender, ToggledEventArgs e)
		{
			viewModel.ChangePasswordActive = toggleChangePassword.IsToggled;
		}

		/// <summary>
		/// Logs out only after the user confirms; the waiting indicator is shown for the duration
		/// of the logout call.
		/// </summary>
		private async void LogoutButtonClicked(object sender, EventArgs e)
		{
			if (await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GlobalConfirm, GlobalResources.LogoutConfirm, GlobalResources.Yes, GlobalResources.No))
			{
				pageBase.ShowWaiting();
				await LogicHelper.LogoutUser();
			}
		}

		/// <summary>
		/// Checks the form, sends the register or update request, stores the returned account and
		/// then navigates. Every failure path shows a message and returns before Settings.Account
		/// changes.
		/// </summary>
		private async void RegisterButtonClicked(object sender, EventArgs e)
		{
			// Captured before Settings.Account is replaced, so the navigation step still knows
			// whether the user was logged in when the button was pressed.
			bool isLoggedIn = Settings.IsLoggedIn;
			errorLabel.Label.Text = string.Empty;
			errorLabel.IsVisible = false;
			string message = "";
			// Create mode requires email, password and confirmation, and whitespace-only counts as
			// empty. Messages are joined with CRLF, so a missing email and password gives two
			// lines.
			if (isNewUser)
			{
				if (string.IsNullOrWhiteSpace(userEmailEntry.Text))
				{
					message += ((string.IsNullOrEmpty(message)) ? GlobalResources.Form_EmailIsRequired : ("\r\n" + GlobalResources.Form_EmailIsRequired));
				}
				if (string.IsNullOrWhiteSpace(userNewPasswordEntry.Text))
				{
					message += ((string.IsNullOrEmpty(message)) ? GlobalResources.Form_PasswordIsRequired : ("\r\n" + GlobalResources.Form_PasswordIsRequired));
				}
				if (string.IsNullOrWhiteSpace(userConfirmationPasswordEntry.Text))
				{
					message += ((string.IsNullOrEmpty(message)) ? GlobalResources.Form_PasswordConfirmationIsRequired : ("\r\n" + GlobalResources.Form_PasswordConfirmationIsRequired));
				}
			}
			else
			{
				// In account mode the password fields are required only while the change toggle is
				// on, and an empty check lets whitespace pass. The current password is required
				// only while its view is still in the container.
				if (viewModel.ChangePasswordActive && container.Children.Contains(userPassword) && string.IsNullOrEmpty(userPassword.Entry.Text))
				{
					message += ((string.IsNullOrEmpty(message)) ? GlobalResources.Form_PasswordIsRequired : ("\r\n" + GlobalResources.Form_PasswordIsRequired));
				}
				if (viewModel.ChangePasswordActive && string.IsNullOrEmpty(userNewPasswordEntry.Text))
				{
					message += ((string.IsNullOrEmpty(message)) ? GlobalResources.Form_NewPasswordIsRequired : ("\r\n" + GlobalResources.Form_NewPasswordIsRequired));
				}
				if (viewModel.ChangePasswordActive && string.IsNullOrEmpty(userConfirmationPasswordEntry.Text))
				{
					message += ((string.IsNullOrEmpty(message)) ? GlobalResources.Form_PasswordConfirmationIsRequired : ("\r\n" + GlobalResources.Form_PasswordConfirmationIsRequired));
				}
			}
			if (!string.IsNullOrEmpty(message))
			{
				await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, message, GlobalResources.Ok);
				return;
			}
			// Runs whenever a new password was typed, in either mode. For example, "abc" against
			// "abd" shows the not-identical error and sends nothing.
			if (!string.IsNullOrEmpty(userNewPasswordEntry.Text) && !userNewPasswordEntry.Text.Equals(userConfirmationPasswordEntry.Text))
			{
				await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.ErrorMessage_PasswordNotIdentical, GlobalResources.Ok);
				return;
			}
			pageBase.ShowWaiting();
			// With no selection, or no selector, the gender falls back to Undefined.
			Gender gender = sexSelector?.SelectedSex() ?? Gender.Undefined;
			RegisterResponse registerResponse = null;
			using (WelvaVanClient client = new WelvaVanClient())
			{
				// The token is sent only by a logged-in user. Demo mode sends null preferences;
				// otherwise it sends a JSON object with empty notification categories.
				RegisterRequest request = new RegisterRequest
				{
					Token = (isLoggedIn ? Settings.Account.Token : null),
					DeviceId = UiHelper.DeviceId,
					Gender = gender,
					Email = userEmailEntry.Text,
					Preferences = (Settings.IsDemo ? null : JsonConvert.SerializeObject(new AccountPreferences
					{
						NotificationCategories = string.Empty
					})),
					IsNewUser = isNewUser
				};
				ExternalApi.FillCommonPropertiesInRequest(request);
				// Password fields are sent only for a new user or an active password change, so a
				// plain profile save leaves them null. A new user has no current password: the
				// password chosen is the one its entry holds.
				if (isNewUser || (!isNewUser && viewModel.ChangePasswordActive))
				{
					request.Password = (isNewUser ? userNewPasswordEntry.Text : userPassword.Entry.Text);
					request.NewPassword = userNewPasswordEntry.Text;
				}
				// Each optional value is sent only under the same flag that made BuildLayout
				// create its entry, so those entries are non-null here. Without an element, all of
				// them stay unset.
				if (element != null)
				{
					request.FirstName = (element.RegistrationNameEnabled ? firstNameEntry.Text : null);
					request.LastName = (element.RegistrationNameEnabled ? lastNameEntry.Text : null);
					// The date is sent as year-month-day, for example 5 March 1990 becomes
					// 1990-03-05.
					request.Birthdate = (element.RegistrationBirthdateEnabled ? birthdatePicker.Date.ToString("yyyy-MM-dd") : null);
					request.Phone = ((element.RegistrationPhoneEnabled || LogicState.CurrentDataContent.NotificationBySmsEnabled) ? phoneEntry.Text : null);
					request.Address = (element.RegistrationAddressEnabled ? addressEntry.Text : null);
					request.StreetNumber = (element.RegistrationAddressEnabled ? streetNumberEntry.Text : null);
					request.AddressInformation = (element.RegistrationAddressEnabled ? addressInformationEntry.Text : null);
					request.PostalCode = (element.RegistrationAddressEnabled ? postalCodeEntry.Text : null);
					request.City = (element.RegistrationAddressEnabled ? cityEntry.Text : null);
					request.PrivilegeToken = (element.PrivilegeTokenEnabled ? privilegeTokenEntry?.Text : null);
				}
				registerResponse = await client.Register(request);
				pageBase.HideWaiting();
				// A null response is shown as a network error and stops here.
				if (registerResponse == null)
				{
					await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
					return;
				}
				// Every error message is added to the inline label on its own line, and the method
				// stops without touching Settings.
				int? num = registerResponse?.Errors?.Count;
				if (num > 0)
				{
					foreach (ResponseStatusItem error in registerResponse.Errors)
					{
						Label label = errorLabel.Label;
						label.Text += $"{error.Message}\n";
					}
					errorLabel.IsVisible = true;
					return;
				}
				// Replaces the stored account with the submitted email and the token and roles
				// from the response, so later requests use the new token.
				Settings.Account = new MobileApp.Common.ApiContainer.Account
				{
					Email = userEmailEntry.Text,
					Token = registerResponse.Token,
					Roles = registerResponse.Roles,
					Phone = request.Phone
				};
			}
			// Cleared before push registration, together with the clearing at 721, before the
			// content is used again.
			Settings.DataContentVersion = null;
			// Registers with the push service again for the new account. Only a successful result
			// clears the stored notification categories; a failure does not stop navigation.
			using (PushApiClient pushApiClient = new PushApiClient())
			{
				await pushApiClient.Initialize();
				CallBase callBase = await pushApiClient.Register(null, null, string.Empty, null, null);
				if (callBase != null && callBase.IsSuccess)
				{
					Settings.NotificationCategories = null;
				}
			}
			// A user who was logged in goes back one page. Otherwise the main page reloads,
			// showing notification settings only to a new user when categories exist, unless
			// noReloadOfContent asks for two pops instead.
			Device.BeginInvokeOnMainThread(async delegate
			{
				if (isLoggedIn)
				{
					NavigationState.NavigationPage.PopAsync();
				}
				else if (!noReloadOfContent)
				{
					Settings.DataContentVersion = null;
					((App)Application.Current).ShowNotificationParameters = (isNewUser && LogicState.CurrentDataContent.NotificationCategories.Any());
					((App)Application.Current).ReloadMainPage();
				}
				else
				{
					NavigationState.NavigationPage.PopAsync();
					NavigationState.NavigationPage.PopAsync();
				}
			});
		}

		/// <summary>
		/// Passes the radio group's new index to the selector that SelectedSex reads.
		/// </summary>
		private void Sex_CheckedChanged(object sender, IntegerEventArgs e)
		{
			sexSelector.SelectedIndex = e.Value;
		}

		/// <summary>
		/// Passes completion to pageBase; the null-conditional skips it when the second constructor
		/// returned before pageBase was created.
		/// </summary>
		public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
		{
			pageBase?.TaskDone(callerWaiting, result, raisedException);
		}

		/// <summary>
		/// Throws on a null caller, then hides the waiting indicator and shows a network error on
		/// the main thread.
		/// </summary>
		public void CallInvalidResult(CallerWaiting callerWaiting, object result)
		{
			if (callerWaiting == null)
			{
				throw new ArgumentNullException("callerWaiting");
			}
			Device.BeginInvokeOnMainThread(async delegate
			{
				pageBase.HideWaiting();
				await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
			});
		}

		/// <summary>
		/// Throws on a null caller and otherwise only hides the waiting indicator.
		/// </summary>
		public void CallResultOk(CallerWaiting callerWaiting, object result)
		{
			if (callerWaiting == null)
			{
				throw new ArgumentNullException("callerWaiting");
			}
			pageBase?.HideWaiting();
		}

		/// <summary>
		/// Joins all error messages and then all warning messages, each ending in a newline. For
		/// example, error A and warning B give "A\nB\n". Any text returns false at once while the
		/// alert is queued on the main thread.
		/// </summary>
		public bool CheckIfNoWarningAndError(ResponseBase responseBase)
		{
			string errorsOrWarnings = string.Empty;
			foreach (ResponseStatusItem error in responseBase.Errors)
			{
				errorsOrWarnings += $"{error.Message}\n";
			}
			foreach (ResponseStatusItem warning in responseBase.Warnings)
			{
				errorsOrWarnings += $"{warning.Message}\n";
			}
			if (errorsOrWarnings != string.Empty)
			{
				Device.BeginInvokeOnMainThread(async delegate
				{
					await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
				});
				return false;
			}
			return true;
		}

		/// <summary>
		/// Always returns the same fixed address, whatever caller is passed.
		/// </summary>
		public Uri AlternativeWebpage(CallerWaiting callerWaiting)
		{
			return new Uri("http://www.vendor.example/");
		}

		/// <summary>
		/// Binding source for the gender radio group. It raises PropertyChanged so that index
		/// changes made in code reach the radio group.
		/// </summary>
		private class SexSelector : INotifyPropertyChanged
		{
			private Dictionary<Gender, string> allSexes = new Dictionary<Gender, string>();

			private int selectedIndex = -1;

			public Dictionary<Gender, string> AllSexes
			{
				get
				{
					return allSexes;
				}
				set
				{
					allSexes = value;
					OnPropertyChanged("AllSexes");
				}
			}

			/// <summary>
			/// Male is added before Female, which gives index 0 and index 1 in SelectedSex and in
			/// the profile mapping.
			/// </summary>
			public SexSelector()
			{
				allSexes.Add(Gender.Male, GlobalResources.Register_Man);
				allSexes.Add(Gender.Female, GlobalResources.Register_Woman);
			}

			/// <summary>
			/// Picks the entry at the selected index from the dictionary's enumeration, so 1 gives
			/// Female. An index past the end throws ArgumentOutOfRangeException.
			/// </summary>
			public Gender SelectedSex()
			{
				if (selectedIndex >= 0)
				{
					return allSexes.ToList().ElementAt(selectedIndex).Key;
				}
				return Gender.Undefined;
			}

			public int SelectedIndex
			{
				get
				{
					return selectedIndex;
				}
				set
				{
					// Raises the event only on a real change, so the two-way flow between the
					// radio group and Sex_CheckedChanged does not loop.
					if (value != selectedIndex)
					{
						selectedIndex = value;
						OnPropertyChanged("SelectedIndex");
					}
				}
			}

			public event PropertyChangedEventHandler PropertyChanged;

			public void OnPropertyChanged([CallerMemberName] string propertyName = null)
			{
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Holds the change-password flag for bindings; SetProperty raises a change only when the
		/// value actually differs.
		/// </summary>
		private class RegistrationViewModel : BaseViewModel
		{
			private bool changePasswordActive;

			public bool ChangePasswordActive
			{
				get
				{
					return changePasswordActive;
				}
				set
				{
					SetProperty(ref changePasswordActive, value, "ChangePasswordActive");
				}
			}
		}
	}
}
