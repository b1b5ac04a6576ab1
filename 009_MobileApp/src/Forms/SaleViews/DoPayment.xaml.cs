/*
 * Lets the user choose a priced delivery service for a sale, then pay for or cancel that sale. The
 * constructor parses the sale's service rates, drops zero-priced ones and preselects the saved
 * service. Choosing a rate writes its price and key onto the shared product object, and the pay
 * handler sends those values to the API. Both pay and cancel ask for confirmation, show a busy
 * state during the call and close the page on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.BLL;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.SaleViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DoPayment : ContentPage
	{
	    private readonly ViewProductListing _product;
        private readonly List<Rates> _rates;
	    public DoPayment(ViewProductListing product)
	    {
	        _product = product;
	        InitializeComponent();
	        BindingContext = _product;
	        // Rates come from the JSON string carried on the product, so the list reflects
	        // whatever services were stored with the sale.
	        _rates = JsonConvert.DeserializeObject<List<Rates>>(product.ServiceJson);
	        // Zero-priced rates are removed before binding, so they can never be shown or chosen.
	        _rates.RemoveAll(x=>x.Price ==.0M);
	        ListItems.ItemsSource = _rates;
            // A rate is preselected only when its key equals the product's current ServiceKey;
            // otherwise nothing is selected and the user must pick one before paying.
            ListItems.SelectedItem = _rates.FirstOrDefault(x => x.Key == _product.ServiceKey);
            // The page is the indicator's binding context so it can follow the page's IsBusy
            // value.
            ActivityIndicatorUpdate.BindingContext = this;
	    }
        private void ListItems_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selected = (Rates)e.SelectedItem;
            _product.CourierPrice = selected.Price;
            _product.ServiceKey = selected.Key;
            // Clears any earlier warning so it does not stay after switching to another service.
            LabelError.Text = "";
            // The four listed keys warn after 14:00 and every other key after 16:00. At 14:30,
            // choosing LSE shows a warning, while another key shows nothing until after 16:00.
            switch (selected.Key)
            {
                case "LLS":
                case "LSE":
                case "LSX":
                case "SDX":
                    if (DateTime.Now.TimeOfDay > new TimeSpan(14, 0, 0))
                        LabelError.Text = string.Format("15:00 is the closing time for{0}.Please note you might be delayed", selected.Name);
                    break;
                default:
                    if (DateTime.Now.TimeOfDay > new TimeSpan(16, 0, 0))
                        LabelError.Text = string.Format("17:00 is the closing time for{0}.Please note you might be delayed", selected.Name);
                    break;
            }
        }
	    private async void BtnPay_OnClicked(object sender, EventArgs e)
	    {
            if (ListItems.SelectedItem == null)
            {
                await DisplayAlert("Error", "Delivery type is required", "Ok");
                return;
            }
	        using (var api = new GarmentApi())
	        {
	            if (await DisplayAlert("Alert", "Are you sure you wish to continue", "Yes", "No"))
	            {
                    // Busy is set only after the user confirms, so declining leaves the page idle.
                    IsBusy = true;
	                try
	                {
	                    var pay = await api.PaySaleRequest(new SaleRequest
	                        {
	                            Service = _product.ServiceKey,
	                            SaleId = _product.ID,
	                            UserId = GlobalAccess.UserAccount.UserId,
	                            ServicePrice = _product.CourierPrice
	                        });
                        // On success the method returns before IsBusy is reset, because the page
                        // is being closed.
                        if (pay.IsSuccessfull)
	                    {
                            await Navigation.PopAsync();
	                        return;
	                    }
	                    await DisplayAlert("Transaction failed", pay.Status, "Ok");
	                }
	                catch (TaskCanceledException)
	                {
	                }
	                catch (ConnectionException ex)
	                {
	                    await DisplayAlert("Error", ex.Message, "Ok");
	                }
	                // Reached after a failed payment, a cancelled request or a connection error,
	                // so the busy state is cleared in each of those cases.
	                IsBusy = false;
	            }
	        }
	    }

	    private async void BtnCancel_OnClicked(object sender, EventArgs e)
	    {
	        using (var api = new GarmentApi())
	        {
	            if (await DisplayAlert("Alert", "Are you sure you wish to cancel", "Yes", "No"))
	            {
	                IsBusy = true;
	                try
	                {
	                    var cancel = await api.CancelSale(new CancelSaleInput()
	                    {
	                        SaleId = _product.ID,
	                        UserId = GlobalAccess.UserAccount.UserId
	                    });
	                    // If the cancellation is not successful, no message is shown and the page
	                    // stays open.
	                    if (cancel.IsSuccessfull)
	                    {
	                        await Navigation.PopAsync();
	                    }

	                }
	                catch (TaskCanceledException)
	                { }
	                catch (ConnectionException ex)
	                { await DisplayAlert("Error", ex.Message, "Ok"); }

	                IsBusy = false;
	            }
	        }
	    }
	}
}
