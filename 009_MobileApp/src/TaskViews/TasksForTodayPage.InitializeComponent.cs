/*
 * Builds the today's-tasks page in code: a title bar with a sort button, a search bar with two
 * segmented filters, a link to all tasks, collapsible lists of tasks finishing and starting today,
 * and an empty-state animation, all inside pull-to-refresh. Almost every value comes by name from
 * the page's BindingContext, and colors come from the merged style dictionary.
 */
using System;
using Lottie.Forms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksForTodayPage : ContentPage
    {
        public TasksForTodayPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the page in code; resources must be merged before any FindStaticResource call.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("TasksForToday", this);
            StyleId = "TasksForToday";

            var appStyles = new ResourceDictionary();
            appStyles.SetAndLoadSource(
                new Uri("../../Shared/Styles/AppStyles.xaml", UriKind.RelativeOrAbsolute),
                "Shared/Styles/AppStyles.xaml",
                typeof(TasksForTodayPage).Assembly,
                null);
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(appStyles);

            Title = "Tus Tareas Para Hoy";
            SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");

            // Title view
            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "Tus tareas para hoy",
                VerticalOptions = LayoutOptions.Center
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var sortIconLabel = new Label
            {
                FontFamily = "icons",
                FontSize = 25,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            sortIconLabel.SetBinding(Label.TextProperty, "SortIcon");
            sortIconLabel.SetBinding(Label.TextColorProperty, "SortIconColor");

            var sortButton = new SfButton
            {
                BorderWidth = 0.5,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 40
            };
            sortButton.SetBinding(SfButton.BorderColorProperty, "SortIconColor");
            sortButton.SetBinding(SfButton.CommandProperty, "SortTasksCommand");
            sortButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10));
            sortButton.SetBinding(SfButton.CommandParameterProperty, "SortType");
            sortButton.SetValue(SfButton.ContentProperty, sortIconLabel);

            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 10, 0)
            };
            titleLayout.Children.Add(titleLabel);
            titleLayout.Children.Add(sortButton);
            NavigationPage.SetTitleView(this, titleLayout);

            // Page content
            var mainLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 0)
            };

            var topSeparator = new BoxView
            {
                Color = Color.FromHex("#707070"),
                HeightRequest = 0.5
            };
            mainLayout.Children.Add(topSeparator);

            // Search and filters
            var filtersGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var searchBar = new SearchBar
            {
                BackgroundColor = Color.Transparent,
                Placeholder = "Buscar Tarea",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(searchBar, 0);
            Grid.SetColumnSpan(searchBar, 3);
            searchBar.PlaceholderColor = (Color)(System.Drawing.Color)FindStaticResource("SecondaryTextColor");
            searchBar.SetBinding(SearchBar.TextProperty, "SearchText");
            searchBar.SetDynamicResource(SearchBar.TextColorProperty, "PrimaryTextColor");
            filtersGrid.Children.Add(searchBar);

            var personalSegments = new SfSegmentedControl
            {
                DisplayMode = SegmentDisplayMode.Text,
                FontIconFontFamily = "icons.ttf",
                VisibleSegmentsCount = 2
            };
            personalSegments.SetBinding(SfSegmentedControl.BorderColorProperty, "PersonalAccentColor");
            personalSegments.SetBinding(SfSegmentedControl.SelectedIndexProperty, "SelectedPersonalIndex");
            personalSegments.SetBinding(SfSegmentedControl.FontColorProperty, "PersonalAccentColor");
            personalSegments.SetBinding(SfSegmentedControl.FontIconFontColorProperty, "PersonalAccentColor");
            Grid.SetColumn(personalSegments, 3);
            personalSegments.SetBinding(SfSegmentedControl.ItemsSourceProperty, "PersonalTeamCollection");
            var personalIndicator = new SelectionIndicatorSettings
            {
                Position = SelectionIndicatorPosition.Fill
            };
            personalIndicator.SetBinding(SelectionIndicatorSettings.ColorProperty, "PersonalAccentColor");
            personalSegments.SelectionIndicatorSettings = personalIndicator;
            var personalBehavior = new EventToCommandBehavior { EventName = "SelectionChanged" };
            personalBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ChangePersonalViewCommand");
            personalSegments.Behaviors.Add(personalBehavior);
            filtersGrid.Children.Add(personalSegments);

            var statusSegments = new SfSegmentedControl
            {
                DisplayMode = SegmentDisplayMode.Text,
                FontIconFontFamily = "icons.ttf",
                VisibleSegmentsCount = 2
            };
            statusSegments.SetBinding(SfSegmentedControl.BorderColorProperty, "PersonalAccentColor");
            statusSegments.SetBinding(SfSegmentedControl.FontIconFontColorProperty, "PersonalAccentColor");
            Grid.SetColumn(statusSegments, 4);
            statusSegments.SetBinding(SfSegmentedControl.ItemsSourceProperty, "PendingFinishedCollection");
            statusSegments.SetBinding(SfSegmentedControl.SelectedIndexProperty, "SelectedTaskStatusIndex");
            var statusIndicator = new SelectionIndicatorSettings
            {
                Position = SelectionIndicatorPosition.Fill
            };
            statusIndicator.SetBinding(SelectionIndicatorSettings.ColorProperty, "PersonalAccentColor");
            statusSegments.SelectionIndicatorSettings = statusIndicator;
            var statusBehavior = new EventToCommandBehavior { EventName = "SelectionChanged" };
            statusBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ChangePendingCommand");
            statusSegments.Behaviors.Add(statusBehavior);
            filtersGrid.Children.Add(statusSegments);

            mainLayout.Children.Add(filtersGrid);

            // Link to all tasks
            var allTasksLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Padding = new Thickness(5, 2),
                Text = "Ver todas las tareas"
            };
            allTasksLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            var allTasksTap = new TapGestureRecognizer();
            allTasksTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenTasksPageAsyncCommand");
            allTasksLabel.GestureRecognizers.Add(allTasksTap);

            var allTasksButton = new Button
            {
                CornerRadius = 8,
                FontFamily = "icons",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(-5),
                Text = "\uE80D",
                TextColor = Color.FromHex("#334856"),
                VerticalOptions = LayoutOptions.End,
                WidthRequest = 16
            };
            allTasksButton.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            allTasksButton.SetBinding(Button.CommandProperty, "OpenTasksPageAsyncCommand");

            var allTasksContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 10)
            };
            allTasksContent.Children.Add(allTasksLabel);
            allTasksContent.Children.Add(allTasksButton);

            var allTasksFrame = new Frame
            {
                BackgroundColor = Color.FromHex("#334856"),
                CornerRadius = 20,
                Padding = new Thickness(10, -5),
                Content = allTasksContent
            };

            var allTasksLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 10)
            };
            allTasksLayout.Children.Add(allTasksFrame);
            mainLayout.Children.Add(allTasksLayout);

            // Tasks finishing today
            var finishedHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 10)
            };
            var finishedHeaderTap = new TapGestureRecognizer();
            finishedHeaderTap.SetBinding(TapGestureRecognizer.CommandProperty, "ExpandFinishedTasksCommand");
            finishedHeader.GestureRecognizers.Add(finishedHeaderTap);

            var finishedCountLabel = new Label
            {
                FontSize = 10,
                HorizontalOptions = LayoutOptions.Center
            };
            finishedCountLabel.SetBinding(Label.TextProperty, "FinishedTasksCount");
            var finishedCountBorder = new SfBorder
            {
                BorderColor = Color.Transparent,
                HeightRequest = 24,
                WidthRequest = 24,
                CornerRadius = new Thickness(12),
                Content = finishedCountLabel
            };
            finishedCountBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "CardBackgroundColor");
            finishedHeader.Children.Add(finishedCountBorder);

            var finishedTitleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = "Tareas que Finalizan Hoy"
            };
            finishedHeader.Children.Add(finishedTitleLabel);

            var finishedArrowLabel = new Label
            {
                Style = (Style)FindStaticResource("MediumIconLabelStyle")
            };
            finishedArrowLabel.SetBinding(Label.TextProperty, "FinishedArrowIcon");
            var finishedExpandButton = new SfButton
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            finishedExpandButton.SetBinding(SfButton.CommandProperty, "ExpandFinishedTasksCommand");
            finishedExpandButton.SetValue(SfButton.PaddingProperty, new Thickness(0, 0, 5, 0));
            finishedExpandButton.SetValue(SfButton.ContentProperty, finishedArrowLabel);
            finishedHeader.Children.Add(finishedExpandButton);

            var finishedTasksList = new StackLayout();
            finishedTasksList.SetBinding(BindableLayout.ItemsSourceProperty, "FinishedTasksToDisplay");
            finishedTasksList.SetBinding(IsVisibleProperty, "IsFinishedTasksVisible");
            BindableLayout.SetItemTemplate(finishedTasksList, new DataTemplate(LoadTaskItemTemplate));

            var finishedSection = new StackLayout();
            finishedSection.Children.Add(finishedHeader);
            finishedSection.Children.Add(finishedTasksList);

            var sectionSeparator = new BoxView
            {
                Color = Color.FromHex("#707070"),
                HeightRequest = 0.5,
                Margin = new Thickness(15, 5),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // Tasks starting today
            var startedHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 10)
            };
            var startedHeaderTap = new TapGestureRecognizer();
            startedHeaderTap.SetBinding(TapGestureRecognizer.CommandProperty, "ExpandStartedTasksCommand");
            startedHeader.GestureRecognizers.Add(startedHeaderTap);

            var startedCountLabel = new Label
            {
                FontSize = 10,
                HorizontalOptions = LayoutOptions.Center
            };
            startedCountLabel.SetBinding(Label.TextProperty, "StartedTasksCount");
            var startedCountBorder = new SfBorder
            {
                BorderColor = Color.Transparent,
                HeightRequest = 24,
                WidthRequest = 24,
                CornerRadius = new Thickness(12),
                Content = startedCountLabel
            };
            startedCountBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "CardBackgroundColor");
            startedHeader.Children.Add(startedCountBorder);

            var startedTitleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = "Tareas que Empiezan Hoy"
            };
            startedHeader.Children.Add(startedTitleLabel);

            var startedArrowLabel = new Label
            {
                Style = (Style)FindStaticResource("MediumIconLabelStyle")
            };
            startedArrowLabel.SetBinding(Label.TextProperty, "StartedArrowIcon");
            var startedExpandButton = new SfButton
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            startedExpandButton.SetBinding(SfButton.CommandProperty, "ExpandStartedTasksCommand");
            startedExpandButton.SetValue(SfButton.PaddingProperty, new Thickness(0, 0, 5, 0));
            startedExpandButton.SetValue(SfButton.ContentProperty, startedArrowLabel);
            startedHeader.Children.Add(startedExpandButton);

            var startedTasksList = new StackLayout();
            startedTasksList.SetBinding(BindableLayout.ItemsSourceProperty, "StartedTasksToDisplay");
            startedTasksList.SetBinding(IsVisibleProperty, "IsStartedTasksVisible");
            BindableLayout.SetItemTemplate(startedTasksList, new DataTemplate(LoadTaskItemTemplate));

            var startedSection = new StackLayout();
            startedSection.Children.Add(startedHeader);
            startedSection.Children.Add(startedTasksList);

            var tasksLayout = new StackLayout();
            tasksLayout.SetBinding(IsVisibleProperty, "IsTasksToDisplayVisible");
            tasksLayout.Children.Add(finishedSection);
            tasksLayout.Children.Add(sectionSeparator);
            tasksLayout.Children.Add(startedSection);

            // Empty state
            var emptyLayout = new StackLayout
            {
                Padding = new Thickness(0, 125),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            emptyLayout.SetBinding(IsVisibleProperty, "IsTasksForTodayLottieVisible");

            var emptyAnimation = new AnimationView
            {
                Animation = "emptySubfolder.json",
                AutoPlay = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RepeatMode = RepeatMode.Reverse,
                WidthRequest = 250,
                HeightRequest = 250
            };
            emptyLayout.Children.Add(emptyAnimation);

            var emptyDescriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            emptyDescriptionLabel.SetBinding(Label.TextProperty, "TodayTasksDescription");
            emptyLayout.Children.Add(emptyDescriptionLabel);

            var scrollContent = new StackLayout();
            scrollContent.Children.Add(tasksLayout);
            scrollContent.Children.Add(emptyLayout);

            var scrollView = new ScrollView
            {
                Content = scrollContent
            };

            var refreshView = new RefreshView
            {
                Content = scrollView
            };
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshDataAsyncCommand");
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshingData");
            mainLayout.Children.Add(refreshView);

            Content = mainLayout;
        }

        /// <summary>
        /// Looks up the page's merged styles first, then application resources; returns null when
        /// neither has the key, so the casts at call sites yield null for reference types but throw
        /// for Color.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // A missing Application yields null here rather than throwing.
            var applicationResources = Xamarin.Forms.Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
