/*
 * Master-detail page that notifies MessagingCenter subscribers whenever its flyout menu opens or
 * closes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    public class CustomMasterDetailPage : MasterDetailPage
    {
        public CustomMasterDetailPage()
        {
            IsPresentedChanged += (s, e) =>
            {
                // Sent for both opening and closing, with the page as sender, so its IsPresented
                // shows which.
                MessagingCenter.Send(this, "BurgerMenu");
            };
        }

        protected override void OnAppearing()
        {
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
