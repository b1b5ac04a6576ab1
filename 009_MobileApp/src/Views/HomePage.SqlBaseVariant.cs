/*
 * Builds the home screen. The constructor applies a carousel template built in code, shows the
 * session's short name, binds the carousel to the session's children and then starts a balance
 * refresh. The refresh shows the stored balances at once, fetches fresh pupil info on a background
 * task, switches the extra balance block on the main thread, and then rewrites both balances. A
 * separate schedule reload gets periods from the local database or the API, requests five
 * consecutive days, and picks one meal list by time of day. All state is shared through the static
 * Session object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Services;
using MobileApp.SqlBase.Entities;
using MobileApp.SqlBase;
using MobileApp.DropDownElements;
using MobileApp.ViewModels.BaseViewModels;
using MobileApp.Views._Popups;
using Plugin.LocalNotifications;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Views.Additionally;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // This must run first because Carousel, PupilFIO and the balance labels are created by
            // it.
            InitializeComponent();

            // The template is assigned before ItemsSource so that every item is built with it.
            Carousel.ItemTemplate = CreateCarouselItemTemplate();

            PupilFIO.Text = Session.ShortName;

            Carousel.ItemsSource = Session.Children;
            Session.Position = 0;

            // AccountsRefresh is async void, so the constructor returns before the network fetch
            // completes.
            AccountsRefresh();
        }

        /// <summary>
        /// Holds the period list that schedulesReload uses to map a week of the year to a period
        /// id.
        /// </summary>
        List<Period> Periods = new List<Period>();
        async void schedulesReload()
        {
            
            // The local database is tried first. The API is called only when it returns nothing,
            // and its result is saved so later reloads read locally.
            Periods = App.Database.GetPeriods();
            if(Periods.Count == 0)
            {
                // The task is awaited, so the day loop below runs only after Periods has been
                // filled.
                await Task.Run(async () =>
                {
                    Periods = await ApiServices.GetListPeriods(Session.SelectUserSettings.CustomerId);
                    await App.Database.SavePeriod(Periods);
                });
                
            }
            var days = new List<MealTimeDay>(5); 
            for (var i = 0; i < 5; i++)
            {
                // The period is picked by week of year minus one. For example, a day in week 10
                // uses Periods[9].
                days.Add(new MealTimeDay(Session.SelectUserSettings.EatId, Periods[Session.CurrentDay.WeekOfYear() - 1].Id));
                // The day loop advances CurrentDay by one day per entry. The line after the loop
                // moves it back by five, so it ends where it started.
                Session.CurrentDay = Session.CurrentDay.AddDays(1);

            }
            Session.CurrentDay = Session.CurrentDay.AddDays(-5);
            ApiServices.GetViewModel.SelectTab(Session.nSchedule, 9);
            // The inner call's result is passed straight into the outer call, which produces the
            // meal-time groups searched below.
            Session.MealTimes = await ApiServices.MealTimeGetList(await ApiServices.it.MealTimeGetList(Session.nSchedule, days));
            // Before 16:00 the afternoon-snack list is chosen, otherwise the dinner list.
            // FirstOrDefault gives null when the title is not found, and the current list is
            // then kept.
            if (DateTime.Now.Hour < 16)
            {
                Session.MealTimeModels = Session.MealTimes.FirstOrDefault(x => x.Title == MealTimeConverter.GetTitle(MealTimeType.полдник))?.MealTimeItems ?? Session.MealTimeModels;
            }
            else
            {
                Session.MealTimeModels = Session.MealTimes.FirstOrDefault(x => x.Title == MealTimeConverter.GetTitle(MealTimeType.ужин))?.MealTimeItems ?? Session.MealTimeModels;
            }

            ApiServices.GetViewModel.LoadMargin();
            ApiServices.GetViewModel.SelectTab(Session.nFavorite, 0);
        }

        private async void AccountsRefresh()
        {
            // Shows the cached balances before the fetch. "N1" formats to one decimal in the
            // current culture, so 1234.56 becomes "1,234.6" with a comma group separator.
            DiningroomMoney.Text = Session.SelectUserSettings.StudentFullInfo.DiningroomMoney.ToString("N1") + " ₽";
            BuffetMoney.Text = Session.SelectUserSettings.StudentFullInfo.BuffetMoney.ToString("N1") + " ₽";
            // The fetch runs off the UI thread, so every view change inside it is posted through
            // BeginInvokeOnMainThread.
            await Task.Run(async () =>
            {
            Session.SelectUserSettings.StudentFullInfo = await ApiServices.GetPupilInfo(Session.SelectUserSettings);
            if (Session.SelectUserSettings.StudentFullInfo.HasAlgaBalance)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    AlgaStack.IsVisible = true;
                    AlgaMoney.Text = Session.SelectUserSettings.StudentFullInfo.AlgaBalanceMoney;
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    AlgaStack.IsVisible = false;
                });
            }
            });
            // This runs after the awaited task, back in the page's context, and replaces the
            // cached values with the fetched ones.
            DiningroomMoney.Text = Session.SelectUserSettings.StudentFullInfo.DiningroomMoney.ToString("N1") + " ₽";
            BuffetMoney.Text = Session.SelectUserSettings.StudentFullInfo.BuffetMoney.ToString("N1") + " ₽";
        }

        private DataTemplate CreateCarouselItemTemplate()
        {
            // The factory runs once per carousel item. CurrentItem, PreviousItem, NextItem and
            // DefaultItem are the state names CarouselView applies. The centred item is shown at
            // full size, its neighbours at half opacity and 0.7 scale, and the rest at quarter
            // opacity.
            return new DataTemplate(() =>
            {
                var commonStates = new VisualStateGroup { Name = "CommonStates" };

                var currentItem = new VisualState { Name = "CurrentItem" };
                currentItem.Setters.Add(new Setter { Property = VisualElement.ScaleProperty, Value = 1.0 });
                commonStates.States.Add(currentItem);

                var previousItem = new VisualState { Name = "PreviousItem" };
                previousItem.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 });
                previousItem.Setters.Add(new Setter { Property = VisualElement.ScaleProperty, Value = 0.7 });
                commonStates.States.Add(previousItem);

                var nextItem = new VisualState { Name = "NextItem" };
                nextItem.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 });
                nextItem.Setters.Add(new Setter { Property = VisualElement.ScaleProperty, Value = 0.7 });
                commonStates.States.Add(nextItem);

                var defaultItem = new VisualState { Name = "DefaultItem" };
                defaultItem.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.25 });
                defaultItem.Setters.Add(new Setter { Property = VisualElement.ScaleProperty, Value = 0.7 });
                commonStates.States.Add(defaultItem);

                var root = new StackLayout();
                // The states are attached to the root so that the carousel's state changes scale
                // and fade the whole card.
                VisualStateManager.SetVisualStateGroups(root, new VisualStateGroupList { commonStates });

                var card = new StackLayout
                {
                    Padding = new Thickness(10, 0, 10, 10),
                    HeightRequest = -1
                };
                // Uses the light or dark resource colour depending on the system theme.
                card.SetAppThemeColor(VisualElement.BackgroundColorProperty, FindColor("primary_light"), FindColor("primary_dark"));

                var outerLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

                var avatarFrame = new Frame
                {
                    CornerRadius = 50f,
                    BorderColor = Color.Transparent,
                    HasShadow = true,
                    Padding = new Thickness(0)
                };
                // Only the position is proportional. X 0.5 centres the frame horizontally at the
                // top, and the width and height stay at 100 units.
                AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0, 100, 100));
                AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);

                var avatarLayout = new AbsoluteLayout();

                var nameLabel = new Label
                {
                    FontSize = 40,
                    Margin = new Thickness(0, -3, 0, 0),
                    TextColor = Color.FromRgb(4, 87, 114),
                    BackgroundColor = Color.White,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                AbsoluteLayout.SetLayoutBounds(nameLabel, new Rectangle(0.5, 0.5, 1, 1));
                AbsoluteLayout.SetLayoutFlags(nameLabel, AbsoluteLayoutFlags.All);
                // Binds to the ShortName property of each child item.
                nameLabel.SetBinding(Label.TextProperty, "ShortName");
                avatarLayout.Children.Add(nameLabel);

                var picture = new Image { Aspect = Aspect.AspectFill };
                picture.SetBinding(Image.SourceProperty, "UserPictureUrl");
                AbsoluteLayout.SetLayoutBounds(picture, new Rectangle(0.5, 0.5, 1, 1));
                AbsoluteLayout.SetLayoutFlags(picture, AbsoluteLayoutFlags.All);
                // The picture is added after the label, so it draws on top. The label's text stays
                // visible only where the image shows nothing.
                avatarLayout.Children.Add(picture);

                avatarFrame.Content = avatarLayout;
                outerLayout.Children.Add(avatarFrame);
                card.Children.Add(outerLayout);
                root.Children.Add(card);

                return root;
            });
        }

        private Color FindColor(string key)
        {
            // Looks in the page's own resources first, then in the application resources. The
            // value must be a Color, otherwise the cast throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }
            return (Color)Application.Current.Resources[key];
        }
    }
}
