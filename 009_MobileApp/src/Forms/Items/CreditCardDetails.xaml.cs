/*
 * Lets the signed-in user enter card details, validate them through the API and save them to their
 * account. OnAppearing loads the user record into the shared user field. The update handler only
 * works once that field is filled: it copies the pickers and entries onto the user, asks for
 * confirmation of a validation charge, and only on a successful validation saves the user,
 * refreshes GlobalAccess.Cache and switches to the account details view. IsBusy is set around the
 * API work.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.Items
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreditCardDetails : ContentPage
	{
		private User user;

		public CreditCardDetails ()
		{
			InitializeComponent ();

			// Fills the year picker with five entries, from the current year to four years ahead;
			// months are added as unpadded text 1 to 12.
			var year = DateTime.Now.Year;
			while (year < DateTime.Now.Year + 5)
			{
				PickerYear.Items.Add(string.Format("{0}", year));
				year++;
			}
			for (var i = 1; i < 13; i++)
			{
				PickerMonth.Items.Add(string.Format("{0}", i));
			}

			EntryCellCardNumber.Keyboard = Keyboard.Numeric;
			EntryCvv.Keyboard = Keyboard.Numeric;

			// The page itself is the binding context, so the indicator can bind to the page's
			// IsBusy.
			ActivityIndicatorUpdate.BindingContext = this;
		}

		protected override async void OnAppearing()
		{
			IsBusy = true;

			base.OnAppearing();

			// A cancelled request leaves user null, which makes the update button do nothing until
			// the page appears again.
			try
			{
			    using (var api = new GarmentApi())
			    {
			        user = await api.GetUser(GlobalAccess.UserAccount.UserId);
			    }
			}
			catch (TaskCanceledException)
			{
			}
			catch (ConnectionException ex)
			{
				await DisplayAlert("Error", ex.Message, "Ok");
			}

			IsBusy = false;
		}

		private async void ButtonUpdate_OnClicked (object sender, EventArgs e)
		{
			// Saved so the label can be restored after the work ends.
			var old = ButtonUpdate.Text;

			// Returns before the button is disabled, so there is nothing to restore.
			if (user == null)
			{
				return;
			}

			try
			{
				ButtonUpdate.IsEnabled = false;
				ButtonUpdate.Text = "Please Wait";

				// Expiry is only replaced when both pickers have a selection, otherwise the loaded
				// value is kept; month item "3" gives "3" followed directly by the four-digit
				// year, with no padding or separator.
				if (PickerMonth.SelectedIndex >= 0 && PickerYear.SelectedIndex >= 0)
				{
					user.Expiry = string.Format("{0}{1}", PickerMonth.Items[PickerMonth.SelectedIndex],
						PickerYear.Items[PickerYear.SelectedIndex]);
				}

				user.CardNumber = EntryCellCardNumber.Text;
				// The loaded CVV is kept unless the entry holds exactly three characters.
				if (EntryCvv.Text != null && EntryCvv.Text.Length == 3)
				{
					user.CVV = EntryCvv.Text;
				}

				using (var api = new GarmentApi())
				{
					// Choosing Cancel skips all API calls and falls through to restoring the
					// button.
					if (await DisplayAlert("Card Validation", "R5 will be deducted from your account to validate card", "Ok", "Cancel"))
					{
						IsBusy = true;

						try
						{
							var validate = await api.CardValidate(new CardValidationInput
							{
								UserId = GlobalAccess.UserAccount.UserId,
								CardNo = user.CardNumber,
								Cvv = user.CVV,
								Expiry = user.Expiry
							});
							if (validate.IsSuccess)
							{
								user.UpdateDate = DateTime.Now;
								await api.Update(user);
								GlobalAccess.Cache =
									await
										api.AccountStatus(GlobalAccess.UserAccount.UserId, GlobalAccess.Device.GetTypeNumber(),
											GlobalAccess.Device.GetVersion());

								((App) Application.Current).Switch<MenuViews.AccountDetails> ();
								// Returning here skips the button restore, since the view has been
								// switched away.
								return;
							}
							await DisplayAlert("Card Validation", validate.Result, "Ok");
						}
						catch (TaskCanceledException)
						{
						}
						catch (ConnectionException ex)
						{
							await DisplayAlert("Error", ex.Message, "Ok");
						}
						catch (Exception)
						{
						}
					}
				}
			}
			catch (TaskCanceledException)
			{
			}
			catch (ConnectionException ex)
			{
				await DisplayAlert("Error", ex.Message, "Ok");
			}

			ButtonUpdate.Text = old;
			ButtonUpdate.IsEnabled = true;
			IsBusy = false;
		}
	}
}
