/*
 * Lets the current user top up a buffet or dining-room bill, or move money between bills. The
 * constructor loads the user's bills from the local table if none are in memory. If any bills
 * exist, it styles the buttons and starts SetHash without awaiting it. Otherwise it replaces the
 * page content with a message. The two top-up buttons need the hash field, which SetHash fills;
 * until it finishes, or if no row is found, they show the unsupported-payment alert instead.
 */
using MobileApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static MobileApp.Entity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayPage : ContentPage
    {
        private KshpHash hash;
        private User user;
        public PayPage()
        {
            InitializeComponent();
            user = AppSetting.Get.currentUser;

            if (user.Bills.Count == 0)
            {
                // Bills are loaded only when the in-memory list is empty, so an already loaded
                // list is reused as is.
                user.Bills = AppSetting.Get.dbClass.Table<Bill>().Where(b => b.UserId == user.Id).ToList();
            }

            if (user?.Bills?.Count() > 0)
            {
                btnBuffet.BackgroundColor = AppSetting.Get.MyColor.ColorTheme;
                btnDiningRoom.BackgroundColor = AppSetting.Get.MyColor.ColorTheme;
                btnBuffet.TextColor = AppSetting.Get.MyColor.ColorFont;
                btnDiningRoom.TextColor = AppSetting.Get.MyColor.ColorFont;
                // Not awaited, so the constructor returns while hash is still null.
                SetHash();
            }
            else
            {
                contentPage.Children.Clear();
                contentPage.Children.Add(new Label()
                {
                    Text = "У пользователя нет счетов",
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                });
            }
        }

        private async Task SetHash()
        {
            // The user id and login token are passed as parameters for refreshing the KshpHash
            // table before it is read below.
            await AppSetting.Get.UpdateTable(new KshpHash(), new Dictionary<string, string>()
            {
                { "userId", AppSetting.Get.currentUser.Id.ToString() },
                { "token", AppSetting.Get.currentUser.Login.Token }
            });


            // Yields null when no row matches the current user, which leaves the top-up buttons
            // blocked.
            KshpHash hh = await AppSetting.Get.dbClassAsync.Table<KshpHash>()?.FirstOrDefaultAsync(x=>x.UserId == AppSetting.Get.currentUser.Id);
            hash = hh;
        }

        private async void BtnBuffet_Pressed(object sender, EventArgs e)
        {
            if (hash == null)
            {
                await DisplayAlert("Ошибка", "Данная школа не поддерживает онлайн оплату", "Ок");
                return;
            }

            var BT = BillType.Buffet;
            AppSetting.Get.SendLog("Страница-Оплата_буфета");
            await Application.Current.MainPage.Navigation.PushModalAsync(new FoodBalanceRefillPage(BT, hash));
        }

        private async void BtnDiningRoom_Pressed(object sender, EventArgs e)
        {
            if (hash == null)
            {
                await DisplayAlert("Ошибка", "Данная школа не поддерживает онлайн оплату", "Ок");
                return;
            }

            var BT = BillType.Diningroom;
            AppSetting.Get.SendLog("Страница-Оплата_столовой");
            await Application.Current.MainPage.Navigation.PushModalAsync(new FoodBalanceRefillPage(BT, hash));
        }

        private async void BtnTransfer_Pressed(object sender, EventArgs e)
        {
            // A transfer needs a source and a target bill, so one bill is not enough.
            if (user.Bills.Count > 1)
            {
                Transfer();
            }
            else await DisplayAlert("Ошибка", "У пользователя один счёт", "Ок");
        }

        async void Transfer()
        {
            AppSetting.Get.SendLog("Страница-Оплата_перевод");
            await Navigation.PushAsync(new TransferPage(user));
        }

        protected async override void OnDisappearing()
        {
            base.OnDisappearing();

            // Removes the first page in the stack whose type name is PayPage. The return right
            // after RemovePage ends the loop, so enumeration does not continue over the changed
            // stack.
            foreach (Page item in Navigation.NavigationStack)
            {
                if (item.GetType().Name == "PayPage")
                {
                    Navigation.RemovePage(item);
                    return;
                }
            }
        }
    }
}
