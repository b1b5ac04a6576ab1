/*
 * Runs a quick-pay screen. The customer enters an account number, the overdue balance is fetched
 * from the mobile API, a one-time code is sent to a mobile number, and the customer picks a
 * payment gateway for the amount. The button handlers wired in Initialize call GetCustomerOverDue,
 * SendOTP or PaymentProcess. The overdue lookup fills hidden labels holding the company and party
 * code, and SendOTP reads them later, so the account lookup has to succeed first. Both server
 * calls share ViewModel.IsBusy and the activity indicator, and each returns early while the other
 * is running. ShowInvalidCustumer resets the visible sections and those hidden values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable.Enums;
using MobileApp.Resx;
using Plugin.Toasts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
	[XamlCompilation(XamlCompilationOptions.Skip)]
	public partial class QuickPay : QuickPayXaml
	{
		string _mobileHandlerUrl;

		public QuickPay()
		{
			// Initialize creates the XAML controls, so it has to run before entryAmount is
			// configured below.
			Initialize();
			// Fixes the amount entry to the en-GB culture and allows up to three decimal digits.
			entryAmount.Culture = new CultureInfo("en-GB");
			entryAmount.MaximumNumberDecimalDigits = 3;
		}

		protected override void Initialize()
		{
			InitializeComponent();
			Title = AppResources.QuickPay;

			if (Device.RuntimePlatform == Device.Android)
			{
				userIconView.Padding = new Thickness(0, -15, 0, 0);
				imgBackground.IsVisible = true;
			}
			else if (Device.RuntimePlatform == Device.iOS)
			{
				userIconView.Padding = new Thickness(0, 5, 0, 0);
				imgBackground.IsVisible = false;
			}

			btnAccountNumber.Clicked += async (sender, e) =>
			{
				await btnAccountNumber.ScaleTo(0.95, Constants.AnimationSpeed, Easing.CubicOut);
				await btnAccountNumber.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
				this.GetCustomerOverDue();
			};

			btnMobile.Clicked += async (sender, e) =>
			{
				await btnMobile.ScaleTo(0.95, Constants.AnimationSpeed, Easing.CubicOut);
				await btnMobile.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

				// An empty field and a field of the wrong length each get their own error toast.
				if (!string.IsNullOrEmpty(entryMobileNumber.Text))
				{
					// Only the trimmed length is checked, and it must be 7 to 10 inclusive. For
					// example, "9123456" (7) passes and "123456" (6) fails.
					var phoneName = entryMobileNumber.Text.Trim().Length;
					if (phoneName >= 7 && phoneName <= 10)
					{
						SendOTP();
					}
					else
					{
						Utils.ShowToast(ToastNotificationType.Error, AppResources.EnterVaildMobileNumber, Constants.ToastTimeSpan, AppResources.ErrorText);
					}
				}
				else
				{
					Utils.ShowToast(ToastNotificationType.Error, AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
				}
			};

			btnOmanNet.Clicked += async (sender, e) =>
			{
				decimal Value = 0;
				// If parsing fails, Value stays 0, so an empty or non-numeric amount gets the
				// invalid-amount toast and no animation or payment.
				decimal.TryParse(entryAmount.Value.ToString(), out Value);
				if (Value > 0)
				{
					await btnOmanNet.ScaleTo(0.95, Constants.AnimationSpeed, Easing.CubicOut);
					await btnOmanNet.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
					PaymentProcess(Gateway.OmanNet);
				}
				else
				{
					Utils.ShowToast(ToastNotificationType.Error, AppResources.InvaildAmountText, Constants.ToastTimeSpan, AppResources.ErrorText);
				}
			};

			btnCyberSource.Clicked += async (sender, e) =>
			{
				decimal Value = 0;
				// Same amount check as the other gateway button; only the gateway passed to
				// PaymentProcess differs.
				decimal.TryParse(entryAmount.Value.ToString(), out Value);
				if (Value > 0)
				{
					await btnCyberSource.ScaleTo(0.95, Constants.AnimationSpeed, Easing.CubicOut);
					await btnCyberSource.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
					PaymentProcess(Gateway.Cybersource);
				}
				else
				{
					Utils.ShowToast(ToastNotificationType.Error, AppResources.InvaildAmountText, Constants.ToastTimeSpan, AppResources.ErrorText);
				}
			};
			// Upper-cases the account number as it is typed, so the trailing "G" check in
			// GetCustomerOverDue and SendOTP sees an upper-case letter.
			entryAccountNumber.TextChanged += (sender, args) =>
			{
				((ExtEntry)sender).Text = ((ExtEntry)sender).Text.ToUpper();
			};
		}

		protected override async void OnLoaded()
		{
			base.OnLoaded();
			// Until a successful overdue lookup, only the account-number form is shown. The
			// amount, mobile and OTP sections stay hidden.
			amountLabelStack.IsVisible = false;
			paymentAmountStack.IsVisible = false;
			mobileStack.IsVisible = false;
			otpStack.IsVisible = false;
			await qplogoStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
			await loginFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// On tablets the login form stacks vertically instead of using its XAML orientation.
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				loginFormStack.Orientation = StackOrientation.Vertical;
			}
		}

		protected async void GetCustomerOverDue()
		{
			if (!string.IsNullOrEmpty(entryAccountNumber.Text))
			{
				await App.ExecuteIfConnected(async () =>
				{
					var showAlert = false;
					// A tap while another request is busy returns silently, with no toast and no
					// indicator change.
					if (ViewModel.IsBusy)
						return;
					try
					{
						ViewModel.IsBusy = true;
						ViewModel.IndicatorMsg = AppResources.FetchCustomer;
						layoutActivityIndicator.IsVisible = true;
						await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
						string Category = null;
						string AccountNo = entryAccountNumber.Text;
						// If the account ends in P or G, Category is "PG"; otherwise a null
						// Category is sent. For example, "12345P" gives "PG". The outer empty
						// check keeps Substring from running on an empty string.
						if (AccountNo.Substring(AccountNo.Length - 1).ToUpper() == "P" || AccountNo.Substring(AccountNo.Length - 1) == "G")
						{
							Category = "PG";
						}
						var param = new Dictionary<string, string>();
						param.Add("PartyID", entryAccountNumber.Text);
						param.Add("Category", Category);

						// The first lookup finds the customer's company. Only the first returned
						// item is used.
						var source = await App.CallGetGetCustomerCompanyAsync(App.MobileApi.BeginGetCustomerCompany, App.MobileApi.EndGetCustomerCompany, param) as Lookup;


						if (source != null && source.lookupItemValues != null && source.lookupItemValues.Count() > 0)
						{
							// The flow continues only when the first item's Display equals one
							// fixed company code. Any other company gets the same error as no
							// record at all.
							if (source.lookupItemValues[0].Display == "CALSAREN")
							{

								// Saved in a hidden label because SendOTP later puts this company
								// code into its request.
								hdnOverCompany.Text = source.lookupItemValues[0].Display;

								var param1 = new Dictionary<string, string>();
								param1.Add("LookupCode", "OVER_DUE");
								param1.Add("param1", source.lookupItemValues[0].Code);
								param1.Add("CompanyCode", source.lookupItemValues[0].Display);
								// The second lookup asks for the OVER_DUE value, passing the
								// customer code from the first lookup.
								var source1 = await App.CallGetCustOverDueQuickPayAsync(App.MobileApi.BeginGetCustOverDueQuickPay, App.MobileApi.EndGetCustOverDueQuickPay, param1) as Lookup;
								if (source1 != null && source1.lookupItemValues != null && source1.lookupItemValues.Count() > 0)
								{
									double dValue = 0;
									// If the amount text cannot be parsed, dValue stays 0, and the
									// customer gets the "no overdue" info toast instead of the
									// payment sections.
									double.TryParse(source1.lookupItemValues[0].Display, out dValue);
									if (dValue > 0)
									{
										amountLabelStack.IsVisible = true;
										paymentAmountStack.IsVisible = true;
										mobileStack.IsVisible = true;
										otpStack.IsVisible = false;
										lblAmountDueValue.Text = source1.lookupItemValues[0].Display;
										// The amount field is prefilled with the overdue amount
										// but stays editable. The due label keeps the original
										// figure.
										entryAmount.Value = source1.lookupItemValues[0].Display;
										// The party code is kept hidden for the OTP request.
										hdnPartyCode.Text = source1.lookupItemValues[0].Code;
										entryMobileNumber.Text = string.Empty;														
									}
									else
									{
										ShowInvalidCustumer(ToastNotificationType.Info, AppResources.NoOverdue, AppResources.InfoText);										
									}
								}
								else
								{
									ShowInvalidCustumer(ToastNotificationType.Error, AppResources.errNoOverdue, AppResources.ErrorText);									
								}
							}
							else
							{
								ShowInvalidCustumer(ToastNotificationType.Error, AppResources.errNoOverdue, AppResources.ErrorText);								
							}
						}
						else
						{
							ShowInvalidCustumer(ToastNotificationType.Error, AppResources.errNoOverdue, AppResources.ErrorText);							
						}
					}
					catch (Exception ex)
					{
						// The exception is logged with the account number. The toast is shown only
						// after finally has hidden the indicator.
						showAlert = true;
						Utils.LogError(ex, this.GetType().Name, "Error in Quick Pay GetCustomerOverDue " + entryAccountNumber.Text);
					}
					finally
					{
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
				// Toast
				Utils.ShowToast(ToastNotificationType.Error, AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
			}
		}

		protected async void SendOTP()
		{
			await App.ExecuteIfConnected(async () =>
			{
				var showAlert = false;
				if (ViewModel.IsBusy)
					return;
				try
				{
					ViewModel.IsBusy = true;
					ViewModel.IndicatorMsg = AppResources.SendingOtp;
					layoutActivityIndicator.IsVisible = true;
					await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

					// Builds a five-digit code from 10000 to 99998, because the upper bound is
					// exclusive. It is generated here and sent to the server as part of the
					// request.
					string Generatedotp = System.Security.Cryptography.RandomNumberGenerator.GetInt32(10000, 99999).ToString();

					string AccountNo = entryAccountNumber.Text;
					// The trailing P or G is stripped for AccountNo. For example, "12345P" becomes
					// "12345". The current text of the account field is used, not a saved copy.
					if (AccountNo.Substring(AccountNo.Length - 1).ToUpper() == "P" || AccountNo.Substring(AccountNo.Length - 1) == "G")
					{
						AccountNo = AccountNo.Remove(AccountNo.Length - 1);
					}

					var param = new Dictionary<string, string>
						{
						{ "PartyId" , hdnPartyCode.Text },
						{ "AccountNo" ,AccountNo},
						{ "MobileNo" ,"00"+(lblMobileCode.Text + entryMobileNumber.Text).Replace("+","")},
						{ "OTP" ,Generatedotp},
						{ "MailTemplateCode" ,"CALSAREN_Quick_Pay_OTP"},
						{ "InsertUser" ,"EngageWebServices"},
						{ "InsertProcess" ,"OSS_PAY"},
						{ "OTPRequestSource" ,hdnOverCompany.Text +"_MOBILE_QUICKPAY"},
						{ "CompanyCode", hdnOverCompany.Text }
						};
					var source = await App.CallSentOTPQuickPayAsync(App.MobileApi.BeginSendOtpQuickPay, App.MobileApi.EndSendOtpQuickPay, param) as BaseModel;

					// Only a "SUCCESS" result code shows the OTP section and clears any earlier
					// code. Any other result hides the section, refocuses the mobile entry and
					// shows the generic error toast.
					if (source != null && source.ResultCode == "SUCCESS")
					{
						otpStack.IsVisible = true;
						entryOTPNumber.Text = "";
						Utils.ShowToast(ToastNotificationType.Info, AppResources.OTPSendTo + " " + lblMobileCode.Text + entryMobileNumber.Text, Constants.ToastTimeSpan, AppResources.InfoText);
					}
					else
					{
						otpStack.IsVisible = false;
						entryMobileNumber.Focus();
						showAlert = true;
					}
				}
				catch (Exception ex)
				{
					showAlert = true;
					Utils.LogError(ex, this.GetType().Name, "Error in Quick Pay SendOTP " + entryAccountNumber.Text + " " + entryMobileNumber.Text);
				}
				finally
				{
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

		/// <summary>
		/// Hides every section after the account form and clears the shown amount, the hidden party
		/// and company values, and the mobile number, so values from an earlier customer do not
		/// linger. It then refocuses the account entry and shows the given toast.
		/// </summary>
		void ShowInvalidCustumer(ToastNotificationType toastNotificationType, string message, string errText)
		{
			amountLabelStack.IsVisible = false;
			paymentAmountStack.IsVisible = false;
			mobileStack.IsVisible = false;
			otpStack.IsVisible = false;
			lblAmountDueValue.Text = "";
			entryAmount.Value = 0;
			hdnPartyCode.Text = "";
			entryMobileNumber.Text = string.Empty;
			hdnOverCompany.Text = "";
			entryAccountNumber.Focus();
			Utils.ShowToast(toastNotificationType, message, Constants.ToastTimeSpan, errText);
		}
	}
}
