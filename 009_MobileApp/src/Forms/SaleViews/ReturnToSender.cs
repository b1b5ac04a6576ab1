/*
 * Shows a product listing and, when the user confirms, asks the API to return that sale to its
 * sender, leaving the page on success. The constructor keeps the listing and binds the view to it.
 * The click handler builds a request from the signed-in user and the listing ID, awaits the API,
 * and then either shows the returned error or pops the page.
 */
using System;
using System.Threading.Tasks;
using MobileApp.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.SaleViews {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnToSender {
        private readonly ViewProductListing _product;
        public ReturnToSender(ViewProductListing product) {
            _product = product;
            InitializeComponent();
            BindingContext = _product;
        }

        private async void BtnAllOk_OnClicked(object sender, EventArgs e) {
            using (var api = new GarmentApi()) {
                IsBusy = true;
                try {
                    // The outgoing flag and message are placeholders; only the returned object's
                    // IsSuccessfull and ErrorMessage decide what happens next.
                    MobileApp.BLL.ReturnToSender x =
                        await api.ReturnToSender(new MobileApp.BLL.ReturnToSender {
                            UserId = GlobalAccess.UserAccount.UserId,
                            IsSuccessfull = false,
                            SaleId = _product.ID,
                            Status="",
                            ErrorMessage=""

                        });
                    if (!x.IsSuccessfull) {
                        await DisplayAlert("Error", x.ErrorMessage, "Ok");

                    }else {
                        await Navigation.PopAsync();
                    }
                } catch (TaskCanceledException ex) {
                } catch (ConnectionException ex) {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                // This line runs after a success, a reported error, a cancellation or a connection
                // failure, so the busy flag is cleared in each of those cases.
                IsBusy = false;
            }
        }
    }
}
