/*
 * Account picker page: tapping a row tints its ItemStackLayout with the configured selection
 * colour, and choosing an item passes the current customer details with that item's Id to
 * UserContext, broadcasts ScheduleSwitched and pops the page. The view model's ListViewIS is
 * cleared when the page disappears.
 */
using MobileApp.Shared.Common;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Constants;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwitchAccounts : ContentPage
    {
        ViewCell tappedItem;
        public SwitchAccounts()
        {
            InitializeComponent();
            BindingContext = new ViewModels.SwitchAccountViewModel();
        }

        protected override void OnAppearing()
        {
			base.OnAppearing();
			LogHelper.Logger?.Info($"{Title}.{nameof(OnAppearing)}");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            (this.BindingContext as ViewModels.SwitchAccountViewModel).ListViewIS = null;
        }
        /// <summary>
        /// Read from settings on every access, so the colour used for each tap reflects the current
        /// setting.
        /// </summary>
        Color SelectionColour => Settings.Colours.SelectionHighlight.ToColor();

        protected void accountList_ViewCellTapped(object sender, EventArgs args)
        {
            tappedItem = sender as ViewCell;
            (sender as ViewCell).FindByName<StackLayout>("ItemStackLayout").BackgroundColor = SelectionColour;
        }

        protected void ListView_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs args)
        {
            // A null selection, as when the selection is cleared, switches nothing and leaves the
            // page open.
            if (args.SelectedItem != null)
            {
				LogHelper.Logger?.Info("Account switched", $"scheduleId: {(args.SelectedItem as SwitchAccountModel).Id}");
				UserContext.Current.SetCustomerDetails(UserContext.Current.CustomerDetails, (args.SelectedItem as SwitchAccountModel).Id);
                // Subscribers are notified before the page is popped.
                MessagingCenter.Send<UserContext>(UserContext.Current, MessagingCenterConstants.ScheduleSwitched);
                Navigation.PopAsync();
            }
        }
    }

}
