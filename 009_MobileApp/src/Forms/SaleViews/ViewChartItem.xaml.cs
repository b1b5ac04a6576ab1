/*
 * Shows one ViewChart listing as a page and lets the user buy or rent it. The constructor binds
 * the listing, relabels the button for rentals, disables it for the listing's owner and clears
 * GlobalAccess.WantThis. Tapping the button checks the cached card and address text and asks for
 * confirmation. It then requests a courier quote and, on success, replaces this page with a
 * payment page for the returned product.
 */
using System;
using MobileApp.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.SaleViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewChartItem
    {

        private readonly ViewChart _item;

		public ViewChartItem (ViewChart item)
		{
            _item = item;
            InitializeComponent();
            BindingContext = _item;

		    // Any value other than 1 keeps the button label set in XAML.
		    if (_item.IsRentOrSale == 1) //Rent
		    {
		        ButtonBuy.Text = "Rent";
		    }

            // Without a signed-in account the button stays enabled.
            if (GlobalAccess.UserAccount != null && _item.OwnerID == GlobalAccess.UserAccount.UserId )
		    {
		        ButtonBuy.IsEnabled = false;
		    }

		    GlobalAccess.WantThis = null;

		}

        private async void ButtonBuy_OnClicked(object sender, EventArgs e)
        {
            
            try
            {

                using (var context = new GarmentApi())
                {
                    // The cache holds display text, so missing details are found by matching these
                    // exact placeholder strings, which must stay identical to the text stored in
                    // the cache.
                    if (GlobalAccess.Cache.CreditCardDetails == "Card Details : Not Found")
                    {
                        await DisplayAlert("Error", "Credit Card Missing", "Ok");
                        return;
                    }

                    if (GlobalAccess.Cache.AddressDetails == "Address : Not  Found")
                    {
                        await DisplayAlert("Error", "Address Missing", "Ok");
                        return;
                    }

                    // The button text doubles as the dialog title, so rentals ask under "Rent".
                    var confirmed = await DisplayAlert(ButtonBuy.Text, "Are you sure", "Yes", "No");
                    if (confirmed)
                    {
                        try
                        {
                            var result = await context.GetCourierQuote(new GetCourierQuoteInput
                            {
                                SaleId = _item.SaleId,
                                UserId = GlobalAccess.UserAccount.UserId
                            });

                            if (result.IsSuccessfull)
                            {
                                await Navigation.PushAsync(new DoPayment(result.Product));
                                // Removing this page after the push means going back from payment
                                // skips the listing.
                                Navigation.RemovePage(this);
                            }
                            else
                            {
                                await DisplayAlert("Error", result.ErrorMessage, "Ok");
                            }
                        }
                        catch (ConnectionException quoteException)
                        {
                            // Quote connection failures are reported here, so the outer handler
                            // sees only those raised elsewhere in the block.
                            await DisplayAlert("Error", quoteException.Message, "Ok");
                        }
                    }
                }
            }
            catch (ConnectionException connectionException)
            {
                await DisplayAlert("Connection Error", connectionException.Message, "Ok");
            }
            catch (Exception ex)
            {
                // Unexpected failures show just the exception type name.
                await DisplayAlert(ex.GetType().Name, "Unknown Exception", "Ok");
            }
        }
    }
}
