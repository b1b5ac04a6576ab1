/*
 * A Xamarin.Forms page takes an account number and, when its button is tapped, asks the mobile API
 * for the customer's company. For a "MEDC" customer it then requests an OVER_DUE lookup and shows
 * a toast if there is no overdue balance. Initialize wires the button and sets platform-specific
 * layout, and OnAppearing scales the logo and form into view. ViewModel.IsBusy is shared state
 * that keeps taps from starting overlapping lookups.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MobileApp.Models;
using MobileApp.Resx;
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable;
using ValtaTra.Engage.Models;
using System.Linq;
using Plugin.DeviceInfo;
using Plugin.Toasts;

namespace MobileApp
{
	public partial class TestPage : TestPageXaml
	{
		private string _mobileHandlerUrl;
		public TestPage()
		{
			NavigationPage.SetHasNavigationBar(this, false);
			Initialize();
		}

		protected override void Initialize()
		{
			InitializeComponent();
			// Each tap starts GetCustomerOverDue, and the IsBusy check inside keeps lookups from
			// overlapping.
			btnAccountNumber.Clicked += (sender, e) => GetCustomerOverDue();
			if (Device.RuntimePlatform == Device.Android)
			{
				// Android pulls the user icon up and shows the background image, while iOS pushes
				// it down and hides the image. Other platforms keep the XAML values.
				userIconView.Padding = new Thickness(0, -15, 0, 0);
				imgBackground.IsVisible = true;
			}
			else if (Device.RuntimePlatform == Device.iOS)
			{
				userIconView.Padding = new Thickness(0, 5, 0, 0);
				imgBackground.IsVisible = false;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Only phones force a vertical form; tablets and desktops keep the orientation set in
			// XAML.
			if (Device.Idiom == TargetIdiom.Phone)
			{
				loginFormStack.Orientation = StackOrientation.Vertical;
			}

			bool isRightToLeft = ViewModel.LayoutDirection == "RTL";
			// ShowLayout is not awaited, so OnAppearing returns while the logo and then the form
			// are still scaling in.
			ShowLayout();
		}

		protected async void GetCustomerOverDue()
		{
			if (!String.IsNullOrEmpty(entryAccountNumber.Text))
			{
				await App.ExecuteIfConnected(async () =>
				{
					bool showAlert = false;
					// A tap made while a lookup is running returns before the try, so the finally
					// block does not clear IsBusy and the indicator of that lookup.
					if (ViewModel.IsBusy)
						return;
					try
					{
						if (!ViewModel.IsBusy)
						{
							ViewModel.IsBusy = true;
							ViewModel.IndicatorMsg = AppResources.FetchCustomer;

							layoutActivityIndicator.IsVisible = true;
							await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                        
							string CustomerCategory = null;
							string lastLetter = entryAccountNumber.Text;
							if(lastLetter.Substring(lastLetter.Length - 1).ToUpper() == "P" || lastLetter.Substring(lastLetter.Length - 1).ToUpper() == "G")
								CustomerCategory = "PG";
							Dictionary<string, string> Parameters = new Dictionary<string, string>();
							Parameters.Add("PartyID", entryAccountNumber.Text);
							Parameters.Add("Category", CustomerCategory);
							ValtaTra.Engage.Models.Lookup lookUpResult = await App.CallGetGetCustomerCompanyAsync<ValtaTra.Engage.Models.Mobile.Message>(App.MobileApi.BeginGetCustomerCompany, App.MobileApi.EndGetCustomerCompany, 
							                                                                                                                 Parameters) as ValtaTra.Engage.Models.Lookup;
							// The first returned item decides the path, and its Display must equal
							// "MEDC" exactly (case-sensitive). An empty or null result gets the
							// same error toast as any other company.
							if(lookUpResult != null && lookUpResult.lookupItemValues != null && lookUpResult.lookupItemValues.Count() > 0 && lookUpResult.lookupItemValues[0].Display == "MEDC")
							{
								//Check if this account is valid to call quick pay service
								Dictionary<string, string> dic = new Dictionary<string, string>();
								dic.Add("LookupCode", "OVER_DUE");
								// The first item's Code becomes param1 and its Display becomes
								// CompanyCode for the overdue query.
								dic.Add("param1", lookUpResult.lookupItemValues[0].Code);
								dic.Add("CompanyCode", lookUpResult.lookupItemValues[0].Display);
								ValtaTra.Engage.Models.Lookup lu = await App.CallGetCustOverDueQuickPayAsync<ValtaTra.Engage.Models.Mobile.Message>(App.MobileApi.BeginGetCustOverDueQuickPay, App.MobileApi.EndGetCustOverDueQuickPay, 
								                                                                                                      dic) as ValtaTra.Engage.Models.Lookup;
								if (lu != null && lu.lookupItemValues != null && lu.lookupItemValues.Count() > 0)
								{
									double overdueBalance = 0;
									double.TryParse(lu.lookupItemValues[0].Display, out overdueBalance);
									// TryParse leaves overdueBalance at 0 when Display does not parse, so
									// an unreadable balance is treated as nothing overdue. Writing
									// !(overdueBalance > 0) instead of overdueBalance <= 0 also sends NaN to the
									// info toast.
									if (!(overdueBalance > 0))
									{
										// A Display of "0.00", or a negative balance, shows this
										// informational toast rather than an error.
										ShowInValidCustumer(ToastNotificationType.Info, AppResources.NoOverdue, AppResources.InfoText);
										return;
									}
								}
								else
								{
									ShowInValidCustumer(ToastNotificationType.Error, AppResources.errNoOverdue, AppResources.ErrorText);
									return;
								}
							}
							else
							{
								ShowInValidCustumer(ToastNotificationType.Error, AppResources.errNoOverdue, AppResources.ErrorText);
								return;
							}
                        
						}
					}
					catch(Exception ex)
					{
						// The toast waits until after the finally block, so the indicator is
						// already hidden when the message appears.
						showAlert = true;
						Utils.LogError(ex, GetType().Name, "Error in Quick Pay GetCustomerOverDue " + entryAccountNumber.Text);
					}
					finally
					{
						// The early returns after each toast also pass through here, so the
						// indicator is hidden and IsBusy cleared on every path past the guard.
						await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
						layoutActivityIndicator.IsVisible = false;
						ViewModel.IsBusy = false;
					}

					if (showAlert)
					{
						Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
					}
				});
			}
			else
			{
				Utils.ShowToast (ToastNotificationType.Error, AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
			}
		}

		private async void ShowLayout()
		{	
			await logoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
			await loginFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
		}

		private void ShowInValidCustumer(ToastNotificationType toastNotificationType, string message, string errText)
		{
			// Focus goes back to the entry so the user can correct the account number straight
			// away.
			entryAccountNumber.Focus();

			Utils.ShowToast (toastNotificationType, message, Constants.ToastTimeSpan, errText);
		}
	}
}
