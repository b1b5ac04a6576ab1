using System;
using MobileApp.Forms.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.MenuViews
{
    /// <summary>
    /// The settings of the signed-in account: address, card and password, each on its own page; those pages
    /// come back here when saved.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountDetails : ContentPage
    {
        public AccountDetails()
        {
            InitializeComponent();
        }

        private async void Address_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAddress());
        }

        private async void Card_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreditCardDetails());
        }

        private async void Password_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ChangePassword());
        }
    }
}
