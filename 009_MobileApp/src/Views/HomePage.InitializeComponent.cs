using MobileApp.Models;
using MobileApp.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public partial class HomePage : ContentPage
    {
#if false // fields of the journal variant
        private readonly HomeViewModel _viewModel;
        /// <summary>
        /// Set from the constructor and forced true once a journal entry is opened; while false,
        /// every OnAppearing resets the shared carousel end flag and position to 0.
        /// </summary>
        bool isNavigated;
        bool isLoadedFilter;
        bool isCarouselNavigated;
#endif

        private CarouselView Carousel;
        private Label PupilFIO;
        private StackLayout Accounts;
        private Label DiningroomMoney;
        private Label BuffetMoney;
        private StackLayout AlgaStack;
        private Label AlgaMoney;
        private CollectionView collectionView;

#if false // the journal variant of this page (App.DateBase, Journal, RecordsPage, HomeViewModel(INavigation)) and repeats of the HomePage.xaml.cs handlers, which the build keeps
        public HomePage(bool IsNavigated, bool _isLoadedFilter = false)
        {
            isNavigated = IsNavigated;
            isLoadedFilter = _isLoadedFilter;
            InitializeComponent();

            _viewModel = new HomeViewModel(Navigation);
            BindingContext = _viewModel;

        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                if (!isNavigated)
                {
                    App.IsCarouselEnd = false;
                    App.CarouselPosition = 0;
                }

                // The constructor value is passed on every appearance; only the refresh handler
                // forces true.
                await _viewModel.LoadItems(isLoadedFilter);
                if (_viewModel.ListPupil?.Count > 0)
                {
                    // The ItemsSource is assigned only when pupils exist, then the account row is
                    // filled once by hand without waiting for a position change.
                    Carousel.ItemsSource = _viewModel.ListPupil;
                    ChangeUserPosition(this, null);
                }
            }
            catch (Exception ex)
            {
                await App.DateBase.SaveErrors(ex.ToString());
            }
        }


        public async void OnCollectionViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            isNavigated = true;
            App.NewJournal = new Journal();
            // A cleared selection gives null here, which LoadNewJournal still receives before the
            // records page is pushed.
            await _viewModel.LoadNewJournal(e.CurrentSelection.FirstOrDefault() as Journal);
            await Navigation.PushAsync(new RecordsPage());
        }

        async void ChangeUserPosition(object sender, PositionChangedEventArgs e)
        {
            
            try
            {
                // Never set in this file, so a position change is only skipped if it becomes true
                // elsewhere.
                if (isCarouselNavigated)
                {
                    return;
                }

                var user = App.SelectedPupil;
                PupilFIO.Text = user.FullName;
                // Accounts are hidden only when both the group name and its product name are null;
                // a null Group gives null for both.
                if (user.Group?.Name == null && user.Group?.Product?.Name == null)
                {
                    Accounts.IsVisible = false;
                    return;
                }
                if (!Accounts.IsVisible)
                {
                    Accounts.IsVisible = true;
                }

                DiningroomMoney.Text = $"{user.DiningroomMoney} {LanguageHelper.GetTranslationValue("Multi_rubl")}";
                BuffetMoney.Text = $"{user.BuffetMoney} {LanguageHelper.GetTranslationValue("Multi_rubl")}";

                var algaDays = await App.DateBase.GetAlgaSpendingDays();
                // The red warning needs a positive spending-day count of at most 30 that exceeds
                // the payment-account balance. Example: 12 days with a balance of 5 shows the
                // alert, while 45 days never does.
                if (user.AlgaMoney < algaDays && algaDays > 0 && algaDays <= 30)
                {
                    AlgaStack.BackgroundColor = Color.DarkRed;
                    // The alert is awaited before AlgaMoney.Text is set, so the balance label
                    // keeps its previous value until the user dismisses it.
                    await DisplayAlert(LanguageHelper.GetTranslationValue("Warning"), $"{LanguageHelper.GetTranslationValue("Multi_InsufficientFunds_1")}{algaDays.ToString()}{LanguageHelper.GetTranslationValue("Multi_InsufficientFunds_2")}", LanguageHelper.GetTranslationValue("Ok"));
                }
                else
                {
                    AlgaStack.BackgroundColor = Color.Transparent;
                }
                AlgaMoney.Text = $"{user.AlgaMoney} {LanguageHelper.GetTranslationValue("Multi_rubl")}";
            }
            catch (Exception ex)
            {
                await App.DateBase.SaveErrors(ex.ToString());
            }
        }

        private async void RefreshIfHaveConnection(object sender, EventArgs args)
        {
            // Nothing is reloaded and nothing is shown when there is no connection.
            if (!await App.IsConnection())
                return;
            await _viewModel.LoadItems(true);
        }
#endif

        /// <summary>
        /// Throws when the key is missing from application resources or has a different type.
        /// </summary>
        static T GetResource<T>(string key) => (T)Application.Current.Resources[key];

        static void SetThemeColor(BindableObject view, BindableProperty property, string lightKey, string darkKey)
            => view.SetAppThemeColor(property, GetResource<Color>(lightKey), GetResource<Color>(darkKey));

        static Label CreateMoneyLabel()
        {
            var label = new Label
            {
                MaxLines = 1,
                FontSize = 16
            };
            SetThemeColor(label, Label.TextColorProperty, "primary_text_light", "primary_text_dark");
            label.HorizontalTextAlignment = TextAlignment.Center;
            return label;
        }

        static Label CreateCaptionLabel(string text)
        {
            var label = new Label { Text = text };
            SetThemeColor(label, Label.TextColorProperty, "primary_text_light", "primary_text_dark");
            label.HorizontalTextAlignment = TextAlignment.Center;
            label.MaxLines = 1;
            return label;
        }

        private void InitializeComponent()
        {
            var titleLabel = new Label { Text = "Профиль", Style = GetResource<Style>("page_title") };
            var titleView = new StackLayout();
            titleView.Children.Add(titleLabel);
            NavigationPage.SetTitleView(this, titleView);

            var rootStack = new StackLayout();
            SetThemeColor(rootStack, VisualElement.BackgroundColorProperty, "primary_light", "primary_dark");

            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            Carousel = new CarouselView
            {
                HeightRequest = 110,
                PeekAreaInsets = new Thickness(125),
                Loop = false
            };
            Carousel.PositionChanged += ChangeUserPosition;
            Grid.SetRow(Carousel, 0);
            Carousel.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                SnapPointsType = SnapPointsType.MandatorySingle,
                SnapPointsAlignment = SnapPointsAlignment.Center
            };
            var pupilTemplate = new DataTemplate();
            var pupilTemplateLoader = new CarouselItemTemplate
            {
                parentValues = new object[] { pupilTemplate, Carousel, grid, rootStack, this },
                root = this
            };
            ((IDataTemplate)pupilTemplate).LoadTemplate = pupilTemplateLoader.LoadDataTemplate;
            Carousel.ItemTemplate = pupilTemplate;
            grid.Children.Add(Carousel);

            var pupilStack = new StackLayout();
            Grid.SetRow(pupilStack, 1);

            PupilFIO = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 20
            };
            SetThemeColor(PupilFIO, Label.TextColorProperty, "primary_text_light", "primary_text_dark");
            PupilFIO.LineBreakMode = LineBreakMode.TailTruncation;
            PupilFIO.MaxLines = 1;
            pupilStack.Children.Add(PupilFIO);

            Accounts = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(20, 2, 20, 0)
            };

            var diningroomStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };
            DiningroomMoney = CreateMoneyLabel();
            diningroomStack.Children.Add(DiningroomMoney);
            diningroomStack.Children.Add(CreateCaptionLabel("Столовая"));
            Accounts.Children.Add(diningroomStack);

            var buffetStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
                Margin = new Thickness(10, 0, 0, 0)
            };
            BuffetMoney = CreateMoneyLabel();
            BuffetMoney.LineBreakMode = LineBreakMode.NoWrap;
            buffetStack.Children.Add(BuffetMoney);
            var buffetCaption = CreateCaptionLabel("Буфет");
            buffetCaption.LineBreakMode = LineBreakMode.NoWrap;
            buffetStack.Children.Add(buffetCaption);
            Accounts.Children.Add(buffetStack);

            AlgaStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };
            AlgaMoney = CreateMoneyLabel();
            AlgaStack.Children.Add(AlgaMoney);
            AlgaStack.Children.Add(CreateCaptionLabel("Счёт \"Алга\""));
            Accounts.Children.Add(AlgaStack);

            pupilStack.Children.Add(Accounts);
            pupilStack.Children.Add(new Label { VerticalOptions = LayoutOptions.EndAndExpand });
            grid.Children.Add(pupilStack);

            var journalStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(journalStack, 2);
            SetThemeColor(journalStack, VisualElement.BackgroundColorProperty, "background_page_light", "background_page_dark");

            collectionView = new CollectionView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.Single,
                Margin = new Thickness(10, 10, 10, 0),
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { VerticalItemSpacing = 10 }
            };
            collectionView.SelectionChanged += OnCollectionViewSelectionChanged;
            var journalTemplate = new DataTemplate();
            var journalTemplateLoader = new JournalItemTemplate
            {
                parentValues = new object[] { journalTemplate, collectionView, journalStack, grid, rootStack, this },
                root = this
            };
            ((IDataTemplate)journalTemplate).LoadTemplate = journalTemplateLoader.LoadDataTemplate;
            collectionView.ItemTemplate = journalTemplate;
            journalStack.Children.Add(collectionView);
            grid.Children.Add(journalStack);

            var busyStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            busyStack.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            Grid.SetRow(busyStack, 2);

            var activityIndicator = new ActivityIndicator();
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            SetThemeColor(activityIndicator, ActivityIndicator.ColorProperty, "ActivityIndicator_light", "ActivityIndicator_dark");
            activityIndicator.HorizontalOptions = LayoutOptions.Center;
            activityIndicator.VerticalOptions = LayoutOptions.Center;
            busyStack.Children.Add(activityIndicator);

            var loadingLabel = new Label
            {
                Text = "Загрузка...",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center
            };
            SetThemeColor(loadingLabel, Label.TextColorProperty, "ActivityIndicator_text_light", "ActivityIndicator_text_dark");
            busyStack.Children.Add(loadingLabel);
            grid.Children.Add(busyStack);

            rootStack.Children.Add(grid);
            Content = rootStack;
        }
    }
}
