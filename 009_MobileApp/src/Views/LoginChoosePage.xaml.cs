/*
 * Shows the stored accounts as a list of themed cards and lets the user remove one. Each time the
 * page appears it creates a fresh LoginChooseViewModel, makes it the binding context, listens for
 * its property changes and starts LoadUser. When IsBusy turns false, CreateGrid rebuilds the page
 * content from viewModel.Logins, and CreateLoginPanel draws one card per login. Tapping a card
 * asks for confirmation, removes that login through AppSetting and reloads the accounts, then
 * navigates home if any User rows remain in the local table.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.ViewModels;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginChoosePage : ContentPage
    {
        /// <summary>
        /// Replaced on every OnAppearing; CreateGrid and the delete handler use whichever instance
        /// is current at the time they run.
        /// </summary>
        private LoginChooseViewModel viewModel;

        public LoginChoosePage()
        {
            InitializeComponent();
        }
        private async void AddItem_Clicked(object sender, EventArgs e)
        {
            // Pushes LoginPage with ShowForm set to true onto the navigation stack, so the user
            // can come back to this page.
            await Navigation.PushAsync(new LoginPage() { ShowForm = true });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new view model on every appearance reloads the list when returning from LoginPage;
            // the handler is attached before LoadUser so that an IsBusy change raised during the
            // load still reaches it.
            BindingContext = viewModel = new LoginChooseViewModel();

            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            viewModel.LoadUser();
        }
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsBusy becoming false rebuilds the list; other property changes, and IsBusy
            // becoming true, are ignored.
            if (e.PropertyName == "IsBusy" && !viewModel.IsBusy)
            {
                CreateGrid();
            }
        }
        public async void CreateGrid()
        {
            // The whole page content is rebuilt on each call and replaces the previous scroll
            // view; with no logins the result is an empty scrollable stack.
            StackLayout stack = new StackLayout() { Spacing = 5 };
            stack.SetAppThemeColor(BackgroundColorProperty, (Color)Application.Current.Resources["background_page_light"], (Color)Application.Current.Resources["background_page_dark"]);
            foreach (var login in viewModel.Logins)
            {
                Frame frame = new Frame() { CornerRadius = 5 };
                frame.HorizontalOptions = LayoutOptions.FillAndExpand;
                frame.VerticalOptions = LayoutOptions.Start;
                frame.Margin = new Thickness(10, 0, 10, 0);
                frame.Padding = 0;
                frame.HasShadow = false;
                frame.SetAppThemeColor(BackgroundColorProperty, (Color)Application.Current.Resources["loginCh_frame_background_light"], (Color)Application.Current.Resources["loginCh_frame_background_dark"]);
                frame.Content = CreateLoginPanel(login);
                stack.Children.Add(frame);
            }
            ScrollView scroll = new ScrollView() { Padding = new Thickness(0, 10, 0, 10), Content = stack };
            scroll.SetAppThemeColor(BackgroundColorProperty, (Color)Application.Current.Resources["background_page_light"], (Color)Application.Current.Resources["background_page_dark"]);
            MyPage.Content = scroll;
        }
        public Grid CreateLoginPanel(Entity.Logins login)
        {
            Grid grid = new Grid();
            // Two auto-height rows (login name, then linked names) sit in a star-width column,
            // with a fixed 40-unit column for the delete glyph spanning both rows.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.Padding = 5;
            grid.RowSpacing = 0;
            grid.SetAppThemeColor(BackgroundColorProperty, (Color)Application.Current.Resources["loginCh_frame_background_light"], (Color)Application.Current.Resources["loginCh_frame_background_dark"]);

            // A role tag is appended for Child or Parent logins; any other type shows the bare
            // login.
            string type = "";
            if (login.Type == Entity.LoginType.Child)
            {
                type = " [Учащийся]";
            }
            if (login.Type == Entity.LoginType.Parent)
            {
                type = " [Родитель]";
            }
            grid.Children.Add(new Label { Text= login.Login + type, Style = (Style)Application.Current.Resources["loginCh_label"] }, 0,0);
            string str = "";
            // Each linked user's FIO goes on its own line, so users A and B give "A\nB\n", trimmed
            // below to "A\nB". Null Children shows a fallback message, while an empty list leaves
            // the label blank.
            if (login.Children != null)
            {
                foreach (Entity.User user in login.Children)
                {
                    str = str + user.FIO + '\n';
                }
            }
            else
            {
                str += "Нет связанных записей";
            }
            grid.Children.Add(new Label()
            {   
                Text = str.TrimEnd('\n'),
                FontSize = 10,
                Margin = new Thickness(5, 0, 5, 0),
                TextColor = Color.FromHex("#adadad")
            }, 0, 1);
            
            var delete = new Label()
            {
                Text = "\uF00D",
                TextColor = Color.Red,
                FontSize = 22,
                FontFamily = AppSetting.Get.MyFont.FontAwesome,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = new LayoutOptions(LayoutAlignment.Center, true)
            };
            grid.Children.Add(delete, 1, 0);
            Grid.SetRowSpan(delete, 2);
            var tapGestureRecognizer = new TapGestureRecognizer();
            // The recognizer is attached to the whole grid, so a tap anywhere on the card opens
            // the confirmation, not just a tap on the glyph.
            tapGestureRecognizer.Tapped += async (s, e) => {
                bool answer = await DisplayAlert("Подтвердите действие", "Вы действительно хотите удалить данный аккаунт из приложения?", "Да", "Отмена");
                if (answer)
                {
                    // After removal the logins are reloaded. The app goes to the home page only
                    // when the local User table still has rows; otherwise it stays on this page.
                    await AppSetting.Get.RemoveLogin(login);
                    await viewModel.LoadUser();
                    if (AppSetting.Get.dbClass.Table<Entity.User>().ToList().Count != 0)
                    {
                        MainPage.Get.GoHome(true);
                    }
                }
            };
            grid.GestureRecognizers.Add(tapGestureRecognizer);
            
            return grid;
        }
    }
}
