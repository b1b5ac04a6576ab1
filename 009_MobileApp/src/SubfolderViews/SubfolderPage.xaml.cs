/*
 * Builds the subfolder page entirely in code. It merges a shared style dictionary and then
 * assembles a title bar with a sort button, a filter row, a folder picker card, a pull-to-refresh
 * list with an empty-state animation, and a floating add button. Every interactive control binds
 * by property name to a SubfolderViewModel member, so the page depends on a BindingContext that
 * exposes those names. Styles must be merged before any child is built, because FindStaticResource
 * and the dynamic resource keys read from the page's Resources.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lottie.Forms;
using MobileApp.SubfolderViewModels;
using Syncfusion.XForms.Buttons;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace MobileApp.SubfolderViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubfolderPage : ContentPage
    {
        /// <summary>
        /// Reference to the page itself, assigned while the tree is built.
        /// </summary>
        private SubfolderPage SubfoldersPage;
        /// <summary>
        /// Holds the CollectionView created in CreateSubfolderList, kept so the page can reach the
        /// list after construction.
        /// </summary>
        private CollectionView FolderViewModel;

        public SubfolderPage()
        {
            // Runs the code-built InitializeComponent defined below rather than loading XAML
            // markup.
            InitializeComponent();
        }

        /// <summary>
        /// Replaces Resources with a fresh dictionary holding the merged styles, so any entries set
        /// earlier are dropped. The filter grid reads colours through FindStaticResource, so this
        /// merge has to happen before CreateFilterGrid runs. Both children of rootGrid share one
        /// cell, and the add button is added last so it is drawn above the list.
        /// </summary>
        private void InitializeComponent()
        {
            var styles = new ResourceDictionary();
            styles.SetAndLoadSource(
                new Uri("../../Shared/Styles/AppStyles.xaml", UriKind.RelativeOrAbsolute),
                "Shared/Styles/AppStyles.xaml",
                typeof(SubfolderPage).GetTypeInfo().Assembly,
                null);
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(styles);

            SubfoldersPage = this;
            Title = "Tus subcarpetas";
            SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");

            NavigationPage.SetTitleView(this, CreateTitleView());

            var mainLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainLayout.Children.Add(new BoxView
            {
                Color = Color.FromRgb(112, 112, 112),
                HeightRequest = 0.5,
                Margin = new Thickness(15, 0)
            });
            mainLayout.Children.Add(CreateFilterGrid());
            mainLayout.Children.Add(CreateFolderPickerFrame());
            mainLayout.Children.Add(CreateSubfolderList());

            var rootGrid = new Grid();
            rootGrid.Children.Add(mainLayout);
            rootGrid.Children.Add(CreateAddButton());

            Content = rootGrid;
        }

        /// <summary>
        /// Builds the navigation bar content: a title label that stretches to fill the space,
        /// followed by a square sort button.
        /// </summary>
        private View CreateTitleView()
        {
            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 10, 0)
            };

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "Tus Subcarpetas",
                VerticalOptions = LayoutOptions.Center
            };
            // A dynamic resource keeps the title colour in step with any later change to the
            // PrimaryTextColor entry.
            titleLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            titleView.Children.Add(titleLabel);

            var sortButton = new SfButton
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 40
            };
            // The border and the icon both bind to SortIconColor, so they always change colour
            // together.
            sortButton.SetBinding(SfButton.BorderColorProperty, nameof(SubfolderViewModel.SortIconColor));
            sortButton.SetValue(SfButton.BorderWidthProperty, 0.5);
            sortButton.SetBinding(SfButton.CommandProperty, nameof(SubfolderViewModel.SortSubFoldersCommand));
            sortButton.SetValue(SfButton.CornerRadiusProperty, new Thickness(10));
            // Passing SortType as the parameter hands the sort command the view model's current
            // sort type on each tap.
            sortButton.SetBinding(SfButton.CommandParameterProperty, nameof(SubfolderViewModel.SortType));
            Grid.SetColumn(sortButton, 1);

            var sortIcon = new Label
            {
                FontFamily = "icons",
                FontSize = 25,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            sortIcon.SetBinding(Label.TextProperty, nameof(SubfolderViewModel.SortIcon));
            sortIcon.SetBinding(Label.TextColorProperty, nameof(SubfolderViewModel.SortIconColor));
            sortButton.Content = sortIcon;

            titleView.Children.Add(sortButton);
            return titleView;
        }

        /// <summary>
        /// Lays out five equal star columns, each a fifth of the width. The search bar spans
        /// columns 0 to 2, which is three fifths, and the two segmented controls take columns 3 and
        /// 4.
        /// </summary>
        private View CreateFilterGrid()
        {
            var filterContainer = new Grid();
            filterContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var filterLayout = new StackLayout
            {
                Padding = new Thickness(5, 0)
            };

            var filterGrid = new Grid();
            for (var i = 0; i < 5; i++)
            {
                filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            // These colours are read once, when the page is built, so unlike the dynamic resources
            // they do not follow later resource changes. FindStaticResource throws if a key is
            // missing.
            var searchBar = new SearchBar
            {
                BackgroundColor = Color.Transparent,
                Placeholder = "Buscar subcarpeta",
                PlaceholderColor = (Color)(System.Drawing.Color)FindStaticResource("SecondaryTextColor"),
                TextColor = (Color)(System.Drawing.Color)FindStaticResource("PrimaryTextColor"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            searchBar.SetBinding(SearchBar.TextProperty, nameof(SubfolderViewModel.SearchText));
            Grid.SetColumn(searchBar, 0);
            Grid.SetColumnSpan(searchBar, 3);
            filterGrid.Children.Add(searchBar);

            // The personal/team switch also binds its text colour to the accent colour, which the
            // pending/finished control does not.
            var personalTeamControl = CreateSegmentedControl(
                3,
                nameof(SubfolderViewModel.PersonalTeamCollection),
                nameof(SubfolderViewModel.SelectedPersonalIndex),
                nameof(SubfolderViewModel.ChangePersonalViewCommand));
            personalTeamControl.SetBinding(SfSegmentedControl.FontColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));
            filterGrid.Children.Add(personalTeamControl);

            var pendingFinishedControl = CreateSegmentedControl(
                4,
                nameof(SubfolderViewModel.PendingFinishedCollection),
                nameof(SubfolderViewModel.SelectedTaskStatusIndex),
                nameof(SubfolderViewModel.ChangePenddingCommand));
            filterGrid.Children.Add(pendingFinishedControl);

            filterLayout.Children.Add(filterGrid);
            filterContainer.Children.Add(filterLayout);
            return filterContainer;
        }

        /// <summary>
        /// Shared factory for the two icon switches. It places the control in the given column and
        /// binds its items, selected index and SelectionChanged command to the supplied paths.
        /// Border, icon colour and selection indicator always bind to PersonalAccentColor,
        /// whichever control is built.
        /// </summary>
        private SfSegmentedControl CreateSegmentedControl(int column, string itemsSourcePath, string selectedIndexPath, string selectionChangedCommandPath)
        {
            var segmentedControl = new SfSegmentedControl
            {
                DisplayMode = SegmentDisplayMode.Image,
                FontIconFontFamily = "icons.ttf",
                VisibleSegmentsCount = 2
            };
            segmentedControl.SetBinding(SfSegmentedControl.BorderColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));
            segmentedControl.SetBinding(SfSegmentedControl.FontIconFontColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));
            segmentedControl.SetBinding(SfSegmentedControl.ItemsSourceProperty, itemsSourcePath);
            segmentedControl.SetBinding(SfSegmentedControl.SelectedIndexProperty, selectedIndexPath);
            Grid.SetColumn(segmentedControl, column);

            // Fill makes the indicator cover the whole selected segment.
            var indicatorSettings = new SelectionIndicatorSettings
            {
                Position = SelectionIndicatorPosition.Fill
            };
            indicatorSettings.SetBinding(SelectionIndicatorSettings.ColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));
            segmentedControl.SelectionIndicatorSettings = indicatorSettings;

            // Forwards the control's SelectionChanged event to the bound command, so the view
            // model reacts without a code-behind handler.
            var selectionChangedBehavior = new EventToCommandBehavior
            {
                EventName = "SelectionChanged"
            };
            selectionChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, selectionChangedCommandPath);
            segmentedControl.Behaviors.Add(selectionChangedBehavior);

            return segmentedControl;
        }

        /// <summary>
        /// Builds a card that works like a drop-down: a tap anywhere on the frame runs
        /// OpenFolderPickerAsyncCommand. The card shows the selected folder, an icon and a caption.
        /// </summary>
        private View CreateFolderPickerFrame()
        {
            var folderFrame = new Frame
            {
                CornerRadius = 5,
                Padding = new Thickness(5),
                Margin = new Thickness(5, 0, 5, 5)
            };
            folderFrame.SetDynamicResource(BackgroundColorProperty, "CardBackgroundColor");
            Grid.SetRow(folderFrame, 1);
            Grid.SetColumnSpan(folderFrame, 2);

            var folderTap = new TapGestureRecognizer();
            folderTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SubfolderViewModel.OpenFolderPickerAsyncCommand));
            folderFrame.GestureRecognizers.Add(folderTap);

            var frameLayout = new StackLayout();

            var selectionLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var selectedFolderLabel = new Label
            {
                FontSize = 13,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1
            };
            // A nested path: the text comes from the Value of the view model's SelectedOption.
            selectedFolderLabel.SetBinding(Label.TextProperty, "SelectedOption.Value");
            selectedFolderLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            selectionLayout.Children.Add(selectedFolderLabel);

            var dropDownIcon = new Label
            {
                FontFamily = "icons",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = "\uE810",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            dropDownIcon.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            selectionLayout.Children.Add(dropDownIcon);

            frameLayout.Children.Add(selectionLayout);

            var captionLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                Text = "Carpetas",
                Margin = new Thickness(0, -5, 0, 0)
            };
            captionLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            frameLayout.Children.Add(captionLabel);

            folderFrame.Content = frameLayout;
            return folderFrame;
        }

        /// <summary>
        /// Wraps the list and the empty-state panel in a RefreshView. A pull gesture runs
        /// RefreshDataAsyncCommand, and IsRefreshingData drives the spinner. The list and the empty
        /// panel have separate visibility flags, so the view model decides which one shows.
        /// </summary>
        private View CreateSubfolderList()
        {
            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(SubfolderViewModel.RefreshDataAsyncCommand));
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(SubfolderViewModel.IsRefreshingData));

            var listLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // A threshold of 1 raises LoadMoreProjectsCommand when only one item is left below the
            // visible area, which is how further pages are requested. Each item is built by
            // LoadSubfolderItemTemplate.
            FolderViewModel = new CollectionView
            {
                RemainingItemsThreshold = 1,
                Margin = new Thickness(5, 0),
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    ItemSpacing = 10
                },
                ItemTemplate = new DataTemplate(LoadSubfolderItemTemplate),
                Footer = new BoxView
                {
                    HeightRequest = 75,
                    Color = Color.Transparent
                }
            };
            FolderViewModel.SetBinding(IsVisibleProperty, nameof(SubfolderViewModel.IsSubfolderListVisible));
            FolderViewModel.SetBinding(ItemsView.ItemsSourceProperty, nameof(SubfolderViewModel.ProjectsToDisplay));
            FolderViewModel.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, nameof(SubfolderViewModel.LoadMoreProjectsCommand));
            Grid.SetRow(FolderViewModel, 1);
            listLayout.Children.Add(FolderViewModel);

            // The 200-unit bottom margin lifts the empty-state panel above the vertical centre.
            var emptyLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 200),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            emptyLayout.SetBinding(IsVisibleProperty, nameof(SubfolderViewModel.IsSubfolderLottieVisible));

            // AutoPlay starts the animation at once, and Reverse makes it play forward and back
            // instead of jumping to the start.
            var emptyAnimation = new AnimationView
            {
                AutoPlay = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RepeatMode = RepeatMode.Reverse,
                WidthRequest = 120,
                HeightRequest = 120
            };
            emptyAnimation.SetBinding(AnimationView.AnimationProperty, nameof(SubfolderViewModel.LootieName));
            emptyLayout.Children.Add(emptyAnimation);

            var emptyDescription = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            emptyDescription.SetBinding(Label.TextProperty, nameof(SubfolderViewModel.LootieDescription));
            emptyLayout.Children.Add(emptyDescription);

            listLayout.Children.Add(emptyLayout);

            refreshView.Content = listLayout;
            return refreshView;
        }

        /// <summary>
        /// Builds the floating add button. It is 50 by 50 with a corner radius of 25, so it draws
        /// as a circle, and End alignment with 20-unit margins pins it to the bottom-right corner.
        /// It is shown only while IsPersonalView is true, and a tap runs OpenAddPickerAsyncCommand.
        /// </summary>
        private View CreateAddButton()
        {
            var addButton = new PancakeView
            {
                CornerRadius = new CornerRadius(25),
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 20, 20),
                VerticalOptions = LayoutOptions.End,
                WidthRequest = 50
            };
            addButton.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            addButton.SetBinding(IsVisibleProperty, nameof(SubfolderViewModel.IsPersonalView));

            var addTap = new TapGestureRecognizer();
            addTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SubfolderViewModel.OpenAddPickerAsyncCommand));
            addButton.GestureRecognizers.Add(addTap);

            addButton.Content = new Label
            {
                Text = "+",
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            return addButton;
        }

        /// <summary>
        /// Looks a key up in the page's Resources first, which hold the merged app styles, then in
        /// the running application's resources. For example, a key found only at application level
        /// returns the application's value. It throws KeyNotFoundException when neither holds the
        /// key, or when Application.Current is null and the page lacks the key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            var application = Xamarin.Forms.Application.Current;
            if (application != null && application.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
