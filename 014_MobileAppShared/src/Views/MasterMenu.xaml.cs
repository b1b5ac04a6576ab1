/*
 * Builds the side menu page of a master-detail layout: the constructor binds a MenuViewModel and
 * chooses which logo shows from the login state and the IsCAM setting. Tapping a cell highlights
 * it, and a selection change hands the chosen MenuItemModel to TriggerSelectionAction on the main
 * thread. That method either pushes a page built by reflection onto the detail navigation stack or
 * runs the item's command, closes the menu, then resets the highlight on the cell stored in
 * tappedItem. A "BurgerMenu" message clears the selection when the menu is hidden, so the same
 * item raises a selection change again.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.Models;
using MobileApp.Shared.Extensions;
using System.Threading.Tasks;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterMenu : ContentPage
    {
        MenuViewModel viewModel;
        ViewCell tappedItem;
        private int versionLabelTaps = 0;

        public MasterMenu()
        {
            InitializeComponent();
            viewModel = new MenuViewModel();
            BindingContext = viewModel;
            // The subscription is keyed to this page as subscriber and only reacts to messages
            // sent by a CustomMasterDetailPage.
            MessagingCenter.Subscribe<CustomMasterDetailPage>(this, "BurgerMenu", OnBurgerMenuPresented);

            if (UserContext.Current.IsAuthenticated)
            {
                logo.IsVisible = true;
                if (logo.IsVisible)
                {
                    logo.HeightRequest = Settings.IsCAM ? 80 : 60;
                    logo.Margin = new Thickness(0, 0, 0, 15);
                    if (Settings.IsCAM) logo.Source = "camLogo";
                }
            }
            else
            {
                logo.IsVisible = false;
                if (Settings.IsCAM) loggedOutLogo.HeightRequest = 90;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        private Xamarin.Forms.Color SelectionColour => Settings.Colours.SelectionHighlight.ToColor();
        private Xamarin.Forms.Color ItemBackgroundColour => Xamarin.Forms.Color.FromHex("#fff");

        protected void ListView_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs args)
        {
            // A null selection comes from OnBurgerMenuPresented resetting the list and needs no
            // action.
            if (args.SelectedItem != null)
            {
                Device.BeginInvokeOnMainThread(() => TriggerSelectionAction(sender, args));
            }
        }

        protected void ListView_ViewCellTapped(object sender, EventArgs args)
        {
            tappedItem = sender as ViewCell;

            // The cell template must hold a StackLayout named ItemStackLayout whose first child is
            // a StackLayout with a Label at index 1; any other layout makes these casts throw.
            var itemStackLayout = ((ViewCell)sender).FindByName<StackLayout>("ItemStackLayout");
            itemStackLayout.BackgroundColor = SelectionColour;
            var mylabel = ((StackLayout)itemStackLayout.Children.First()).Children[1] as Label;
            mylabel.Scale = 1;
        }

        void ListView_ClearTappedItem(object sender)
        {
            if (sender != null)
            {
                var itemStackLayout = ((ViewCell)sender).FindByName<StackLayout>("ItemStackLayout");
                itemStackLayout.BackgroundColor = ItemBackgroundColour;
                var mylabel = ((StackLayout)itemStackLayout.Children.First()).Children[1] as Label;
                mylabel.Scale = 1;
            }
            // The field is cleared even when no cell was recorded.
            tappedItem = null;
        }

        private async void TriggerSelectionAction(object sender, SelectedItemChangedEventArgs e)
        {
            var model = e.SelectedItem as MenuItemModel;
            var mdp = Application.Current.MainPage as MasterDetailPage;

            if (model.NavigationPage != null)
            {
                Page newForm = null;
                // A null argument selects the parameterless constructor; otherwise the constructor
                // taking that single argument is used.
                if (model.NavigationPageConstructorArg == null)
                {
                    newForm = Activator.CreateInstance(model.NavigationPage) as Page;
                }
                else {
                    newForm = Activator.CreateInstance(model.NavigationPage, model.NavigationPageConstructorArg) as Page;
                }
                await mdp.Detail.Navigation.PushAsync(newForm);
                mdp.IsPresented = false;
            }
            else if (model.CommandAction != null) {
                // Blocks for 150 ms before the command runs.
                Task.Delay(150).Wait();
                model.CommandAction();
                mdp.IsPresented = false;
            }
            else
            {
                await DisplayAlert("Not implemented", "No page / action yet implemented for this", "OK");
            }
            // Runs after every branch, including the alert, so the highlight never stays on.
            ListView_ClearTappedItem(tappedItem);
        }

        private void OnBurgerMenuPresented(CustomMasterDetailPage obj)
        {
            if (!obj.IsPresented)
            {
                listView.SelectedItem = null;
            }
        }

        private void VersionLabel_Tapped(object sender, EventArgs e)
        {
            // The count is never reset: the fourth tap sets it to 4 and shows the About item, and
            // later taps leave it shown.
            versionLabelTaps++;
            if (versionLabelTaps >= 4)
            {
                viewModel.ShowAboutItem = true;
            }
        }
    }
}
