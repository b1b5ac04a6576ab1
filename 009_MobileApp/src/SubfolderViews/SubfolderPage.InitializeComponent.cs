/*
 * Builds the page's controls in code and binds them by name to SubfolderViewModel members: a
 * search-and-filter header, a pull-to-refresh list that loads more near its end, an empty-state
 * animation sharing the list's row, and an accent line.
 */
using System;
using Application.Shared.Helpers;
using Lottie.Forms;
using MobileApp.SubfolderViewModels;
using MobileApp.ViewModels;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TabView;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace MobileApp.SubfolderViews
{
    public partial class SubfolderPage : ContentPage
    {
        private ContentPage SubfoldersPage;
        private CollectionView FolderViewModel;

        public SubfolderPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // A failure while building is passed to TrackError and swallowed, so the page can
                // open with no content set.
                ex.TrackError();
            }
        }

        private void InitializeComponent()
        {
            SubfoldersPage = this;

            var sortButton = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                BorderWidth = 1
            };
            sortButton.SetBinding(ImageButton.BorderColorProperty, nameof(SubfolderViewModel.SortIconColor));
            sortButton.SetBinding(ImageButton.CommandProperty, nameof(SubfolderViewModel.SortSubFoldersCommand));
            sortButton.SetBinding(ImageButton.CommandParameterProperty, nameof(SubfolderViewModel.SortType));
            var sortIcon = new FontImageSource();
            sortIcon.SetBinding(FontImageSource.GlyphProperty, nameof(SubfolderViewModel.SortIcon));
            sortIcon.SetBinding(FontImageSource.ColorProperty, nameof(SubfolderViewModel.SortIconColor));
            sortButton.Source = sortIcon;

            var searchBar = new SearchBar
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            searchBar.SetBinding(SearchBar.TextProperty, nameof(SubfolderViewModel.SearchText), BindingMode.TwoWay);
            searchBar.SetBinding(SearchBar.CancelButtonColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));

            var personalSegment = new SfSegmentedControl();
            personalSegment.SetBinding(SfSegmentedControl.BorderColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));
            personalSegment.SetBinding(SfSegmentedControl.SelectionTextColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));
            personalSegment.SetBinding(SfSegmentedControl.ItemsSourceProperty, nameof(SubfolderViewModel.PersonalTeamCollection));
            personalSegment.SetBinding(SfSegmentedControl.SelectedIndexProperty, nameof(SubfolderViewModel.SelectedPersonalIndex), BindingMode.TwoWay);
            var personalIndicator = new SelectionIndicatorSettings();
            personalIndicator.SetBinding(SelectionIndicatorSettings.ColorProperty, new Binding(nameof(SubfolderViewModel.PersonalAccentColor), source: personalSegment));
            personalIndicator.SetBinding(SelectionIndicatorSettings.ColorProperty, new Binding("BindingContext." + nameof(SubfolderViewModel.PersonalAccentColor), source: personalSegment));
            personalSegment.SelectionIndicatorSettings = personalIndicator;
            var personalBehavior = new EventToCommandBehavior
            {
                EventName = "SelectionChanged"
            };
            personalBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(SubfolderViewModel.ChangePersonalViewCommand));
            personalSegment.Behaviors.Add(personalBehavior);

            var statusSegment = new SfSegmentedControl();
            statusSegment.SetBinding(SfSegmentedControl.BorderColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));
            statusSegment.SetBinding(SfSegmentedControl.SelectionTextColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));
            statusSegment.SetBinding(SfSegmentedControl.ItemsSourceProperty, nameof(SubfolderViewModel.PendingFinishedCollection));
            statusSegment.SetBinding(SfSegmentedControl.SelectedIndexProperty, nameof(SubfolderViewModel.SelectedTaskStatusIndex), BindingMode.TwoWay);
            var statusIndicator = new SelectionIndicatorSettings();
            statusIndicator.SetBinding(SelectionIndicatorSettings.ColorProperty, new Binding("BindingContext." + nameof(SubfolderViewModel.PersonalAccentColor), source: statusSegment));
            statusSegment.SelectionIndicatorSettings = statusIndicator;
            var statusBehavior = new EventToCommandBehavior
            {
                EventName = "SelectionChanged"
            };
            statusBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(SubfolderViewModel.ChangePenddingCommand));
            statusSegment.Behaviors.Add(statusBehavior);

            var folderPickerButton = new Button
            {
                BackgroundColor = Color.Transparent
            };
            folderPickerButton.SetBinding(Button.CommandProperty, nameof(SubfolderViewModel.OpenFolderPickerAsyncCommand));
            folderPickerButton.SetBinding(Button.TextProperty, nameof(SubfolderViewModel.SelectedOption) + ".Value");
            folderPickerButton.SetBinding(VisualElement.IsVisibleProperty, nameof(SubfolderViewModel.SelectedOption), converter: new IsNotNullOrEmptyConverter());

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(SubfolderViewModel.RefreshDataAsyncCommand));
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(SubfolderViewModel.IsRefreshingData), BindingMode.TwoWay);
            refreshView.SetBinding(VisualElement.IsVisibleProperty, nameof(SubfolderViewModel.IsSubfolderListVisible));

            FolderViewModel = new CollectionView
            {
                RemainingItemsThreshold = 1
            };
            FolderViewModel.SetBinding(ItemsView.ItemsSourceProperty, nameof(SubfolderViewModel.ProjectsToDisplay));
            FolderViewModel.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, nameof(SubfolderViewModel.LoadMoreProjectsCommand));
            refreshView.Content = FolderViewModel;

            var emptyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            emptyLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(SubfolderViewModel.IsSubfolderLottieVisible));
            var emptyAnimation = new AnimationView
            {
                AutoPlay = true,
                HeightRequest = 200,
                WidthRequest = 200
            };
            emptyAnimation.SetBinding(AnimationView.AnimationProperty, nameof(SubfolderViewModel.LootieName));
            var emptyDescription = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            emptyDescription.SetBinding(Label.TextProperty, nameof(SubfolderViewModel.LootieDescription));
            emptyLayout.Children.Add(emptyAnimation);
            emptyLayout.Children.Add(emptyDescription);

            var personalLine = new BoxView
            {
                HeightRequest = 2
            };
            personalLine.SetBinding(BoxView.ColorProperty, nameof(SubfolderViewModel.PersonalAccentColor));
            personalLine.SetBinding(VisualElement.IsVisibleProperty, nameof(SubfolderViewModel.IsPersonalView));

            var searchRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            searchRow.Children.Add(sortButton);
            searchRow.Children.Add(searchBar);

            var header = new StackLayout
            {
                Padding = new Thickness(10)
            };
            header.Children.Add(searchRow);
            header.Children.Add(personalSegment);
            header.Children.Add(statusSegment);
            header.Children.Add(folderPickerButton);

            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            grid.Children.Add(header, 0, 0);
            grid.Children.Add(refreshView, 0, 1);
            grid.Children.Add(emptyLayout, 0, 1);
            grid.Children.Add(personalLine, 0, 2);

            Content = grid;
        }
    }
}
