/*
 * Shows a menu page whose grid cells each open another page when tapped. The exit cell and the
 * hardware back button both go through one handler, which asks for confirmation and closes the app
 * only on Android. Each time the page appears it checks shared AppSetting values for a pending
 * jump to another page. MyOnAppearing fills the school label from the local database and has to be
 * called from outside the page.
 */
using static MobileApp.Entity;
using static MobileApp.Entity;
using MobileApp.Infoobmen;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamEffects;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MorePage : ContentPage
    {
        public MorePage()
        {
            InitializeComponent();

            // Must run after InitializeComponent, because the grid_ fields it binds are created by
            // the loaded XAML.
            TapCommands();
        }

        async void TapCommands()
        {
            grid_school.SetTap(new Command(async () =>
            {
                await Navigation.PushAsync(new SchoolPage());
            }));
            grid_myclass.SetTap(new Command(async () =>
            {
                await Navigation.PushAsync(new ContingentPage());
            }));
            grid_chat.SetTap(new Command(async () =>
            {
                await Navigation.PushAsync(new ChatPage());
            }));
            grid_skud.SetTap(new Command(async () =>
            {
                await Navigation.PushAsync(new SkudPage());
            }));
            grid_add_edu.SetTap(new Command(async () =>
            {
               
            }));
            grid_settings.SetTap(new Command(async () =>
            {
                await Navigation.PushAsync(new SettingsPage());
            }));
            grid_accounts.SetTap(new Command(async () =>
            {
                await Navigation.PushAsync(new LoginChoosePage());
            }));
            grid_faq.SetTap(new Command(async () =>
            {
                await Navigation.PushAsync(new FaqPage());
            }));
            grid_feedback.SetTap(new Command(async () =>
            {
                await Navigation.PushAsync(new FeedbackPage());
            }));
            grid_about.SetTap(new Command(async () =>
            {
                await Navigation.PushAsync(new AboutPage());
            }));

            // Reuses the back-button handler so tapping exit shows the same confirmation dialog.
            grid_exit.SetTap(new Command(() =>
            {
                this.OnBackButtonPressed();
            }));
        }

        protected override bool OnBackButtonPressed()
        {
            // OnBackButtonPressed cannot await, so the dialog is queued and true is returned at
            // once, which stops the default back navigation whatever the user answers.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The dialog appears only after this call finishes, and its result is not used
                // here.
                await Connection.IsAvailable();

                var result = await DisplayAlert("Выход", "Выйти из приложения?", "Да", "Нет");
                if (result == true)
                {
                    // UWP and iOS do nothing, so answering yes closes the app only on Android.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.UWP:
                            break;
                        case Device.iOS:
                            break;
                        case Device.Android:
                            var CloseApp = DependencyService.Get<ICloseApplication>();
                            // If no ICloseApplication implementation is registered, Get returns
                            // null and the app stays open.
                            if (CloseApp != null)
                                CloseApp.closeApplication();
                            break;
                    }
                }
            });
            return true;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // A nonzero goPageId asks for a jump to another page. Only 7 opens SkudPage; any other
            // nonzero value is just cleared.
            if (AppSetting.goPageId != 0)
            {
                if (AppSetting.goPageId == 7){ await Navigation.PushAsync(new SkudPage()); }                
                // Both values are reset so the jump happens once and does not repeat on later
                // appearances.
                AppSetting.goUserId = 0;
                AppSetting.goPageId = 0;
            }
        }

        public async void MyOnAppearing()
        {
            // FirstOrDefaultAsync gives null when the current user has no Department row, and
            // the label is then left empty.
            school.Text = (await AppSetting.Get.dbClassAsync.Table<Department>().FirstOrDefaultAsync(x => x.UserId == AppSetting.Get.currentUser.Id))?.Title;
        }
    }
}
