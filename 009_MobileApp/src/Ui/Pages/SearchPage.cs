/*
 * Shows a search screen: a text entry above a list of elements found in the app's current data
 * content. Typing only stores the text as a lowercase, diacritic-free predicate; when the entry is
 * completed, the refresh indicator shows and, after a 0.2 second delay, Search runs on the main
 * thread and replaces the list. Tapping a result pushes a page for that element onto the shared
 * navigation page and remembers its Id, which PageActivatedAfterChildPop uses on iOS to scroll
 * back to it. The nested ListCell reads the page style from a static field.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using MobileApp.Ui.ViewElement;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
    public class SearchPage : ContentPageExtended
    {
        PageBase _pageBase;

        DataContentPageElement _contentPageElement;
        /// <summary>
        /// Static so the nested ListCell can read it; every constructor overwrites it, so rows
        /// built after a second SearchPage is created use that page's style.
        /// </summary>
        private static DesignStylePage designStylePage;

        /// <summary>
        /// Static and reassigned by each constructor to that page's list view, so it refers to the
        /// most recently created SearchPage.
        /// </summary>
        public static ListView ListView { get; set; }
        private ListViewDefault _listView;
        List<DataContentPageElement> _list;

        private bool _firstAppearing = true;

        /// <summary>
        /// Lowercase, diacritic-free form of the entry text that Search hands to the helper;
        /// _searchText keeps the text as typed.
        /// </summary>
        private string _searchPredicate = string.Empty;
        private string _searchText = string.Empty;

        /// <summary>
        /// Id of the last tapped element, or -1 when there is none; PageActivatedAfterChildPop
        /// consumes it and resets it.
        /// </summary>
        private int selectedElementId = -1;
        public SearchPage(DataContentPageElement contentPageElement, bool isModal, PageAnimationType pageAnimation)
            : base(pageAnimation, contentPageElement)
        {
            // Checked first because the following lines read the element's style and title.
            if (contentPageElement == null)
            {
                throw new ArgumentNullException(nameof(contentPageElement));
            }

            this._contentPageElement = contentPageElement;
            this.IsModal = isModal;
            // Must be set before BuildLayout, which sizes and colors the list, entry and cells
            // from this style.
            designStylePage = contentPageElement.DesignStylePageSafe();

            UiHelper.RefreshNavigationAndStatusBar(contentPageElement);

            _pageBase = new PageBase(this, true, contentPageElement.DesignStylePageSafe());

            this.Title = UiHelper.FormatBarTitle(this._contentPageElement.Title, designStylePage);
            // BuildLayout creates _listView, so the list source can only be attached after this
            // line.
            this.Content = _pageBase.PreparePanel(BuildLayout(), false);

            // Display items
            _list = new List<DataContentPageElement>();
            // The list starts empty; results appear only after the first completed search.
            _listView.ItemsSource = _list;

            ListView = _listView;

            _pageBase.OnAppearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearing)
            {
                this._firstAppearing = false;
            }
        }

        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();

            // The scroll position is restored on iOS only; on other platforms the method just runs
            // the base implementation.
            if (this._listView != null && this._list != null && Device.RuntimePlatform == "iOS")
            {
                // After the journey into the list element, this code will try to focus back on the element clicked before leaving.
                if (selectedElementId != -1)
                {
                    // The tapped element is looked up by Id in the current results; for example, a
                    // tapped Id of 42 found at index 17 scrolls _list[17] to the center without
                    // animation, while -1 means the results changed and nothing scrolls.
                    var item = _list.FindIndex(x => x.Id == selectedElementId);

                    if (item != -1)
                    {
                        this._listView.ScrollTo(_list[item], ScrollToPosition.Center, false);
                    }

                    // Reset even when the element was not found, so a later pop does not scroll
                    // again.
                    selectedElementId = -1;
                }
            }
        }

        private View BuildLayout()
        {
            // Height of the fixed first grid row that holds the search entry; the second,
            // star-sized row gives the list all the remaining height.
            double rowHeight = 40;

            // Main grid for the entire content
            var grid_container = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            grid_container.ColumnDefinitions = new ColumnDefinitionCollection() {
                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
            };

            grid_container.RowDefinitions = new RowDefinitionCollection() {
                new RowDefinition{ Height = new GridLength(rowHeight, GridUnitType.Absolute)},
                new RowDefinition{ Height = new GridLength(1, GridUnitType.Star)}
            };

            // Lista

            _listView = new ListViewDefault(designStylePage)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _listView.HeightRequest = designStylePage.List.RowHeightPlatform;
            // Each row is as tall as the style's row height plus its top and bottom item padding,
            // rounded to an integer; for example 44 + 8 + 8 gives 60.
            _listView.RowHeight = (int)Math.Round(designStylePage.List.RowHeightPlatform + designStylePage.List.ItemPaddingPlatform.Top + designStylePage.List.ItemPaddingPlatform.Bottom);
            // Every row is a ListCell created through its parameterless constructor and filled in
            // when its binding context is set.
            _listView.ItemTemplate = new DataTemplate(typeof(ListCell));
            _listView.ItemTapped += ListViewItemTapped;
            // Selection is cleared right away; navigation is driven by ItemTapped.
            _listView.ItemSelected += ListViewItemSelected;

            // Search bar grid
            var grid_searchbar_container = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            grid_searchbar_container.ColumnDefinitions = new ColumnDefinitionCollection() {
                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
            };

            grid_searchbar_container.RowDefinitions = new RowDefinitionCollection() {
                new RowDefinition{ Height = new GridLength(1, GridUnitType.Star)}
            };


            var entryView = new EntryViewDefault(designStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The entry takes its colors from the style's button section, not from the list
            // section.
            entryView.Entry.BackgroundColor = designStylePage.Button.BackgroundColor.ConvertFromHex();
            entryView.Entry.TextColor = designStylePage.Button.TextColor.ConvertFromHex();
            entryView.Entry.Keyboard = Keyboard.Plain;
            var searchbar = entryView;

            if (!string.IsNullOrEmpty(_searchText))
            {
                searchbar.Entry.Text = _searchText;
            }

            // Typing only updates the stored predicate; no search runs until the entry is
            // completed.
            searchbar.Entry.TextChanged += (sender, args) =>
            {
                SetSearchPredicate(args.NewTextValue);
            };

            // On completion the refresh indicator is shown first, then a one-shot timer runs
            // GetList after 0.2 seconds; returning false from the callback keeps the timer from
            // repeating.
            searchbar.Entry.Completed += (sender, args) =>
            {
                _listView.IsRefreshing = true;
                Device.StartTimer(TimeSpan.FromSeconds(0.2), () =>
                {
                    GetList();
                    return false;
                });
            };


            // Search bar on top of the main grid
            grid_searchbar_container.Children.Add(searchbar, 0, 0);
            // Row 0 of the outer grid is the 40-unit search row; row 1 below it holds the list.
            grid_container.Children.Add(grid_searchbar_container, 0, 0);

            // List at the bottom of the main grid
            grid_container.Children.Add(_listView, 0, 1);

            return grid_container;
        }

        public void SetSearchPredicate(string search)
        {
            this._searchText = search;
            // Lowercasing before removing diacritics turns, for example, "Café" into "cafe", so
            // accents and capitals in the typed text do not change the predicate.
            this._searchPredicate = Diacritics.Extensions.StringExtensions.RemoveDiacritics(search.ToLower());
        }

        public List<DataContentPageElement> Search()
        {
            // Runs against the global LogicState.CurrentDataContent, so results reflect whatever
            // content is loaded when the search is triggered.
            return Helpers.DataContentSearchHelper.GetDataContentPageElementsFromContent(MobileApp.Logic.LogicState.CurrentDataContent, this._searchPredicate);
        }

        private void GetList()
        {
            // All list and ListView changes are posted to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (_list != null)
                {
                    // Clears the list instance the ListView still references before the field is
                    // pointed at the new result list.
                    _list.Clear();

                    _list = Search();

                    // A List<T> raises no change notifications, so ItemsSource is set to null and
                    // then set again to make the ListView rebind to the new results.
                    _listView.ItemsSource = null;
                    _listView.ItemsSource = _list;
                    // Ends the refresh indicator switched on when the entry was completed.
                    _listView.IsRefreshing = false;

                    if (_list.Count > 0)
                    {
                        // New results always start scrolled to the first item.
                        this._listView.ScrollTo(_list[0], ScrollToPosition.Start, false);
                    }
                }
            });
        }

        /// <summary>
        /// async void because it is an event handler; it awaits the push onto the navigation stack.
        /// </summary>
        async void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            if (args.Item is DataContentPageElement element)
            {
                // Remembered so that PageActivatedAfterChildPop can scroll back to this row once
                // the pushed page is popped; the Popped handler in AnimationNavigationPageExtended
                // calls that method on a revealed ContentPageExtended.
                selectedElementId = element.Id;

                Page page = null;

                // Add a map container header for the map markers
                if (element.ElementType == ElementType.MapMarker)
                {

                    // A map marker is not opened on its own page; it is wrapped as the only child
                    // of a hybrid Map element with zoom and the map type switch enabled.
                    var mapContainerElement = new DataContentPageElement
                    {
                        Type = (int)ElementType.Map,
                        MapType = MapType.Hybrid,
                        MapZoomEnabled = true,
                        MapShowTypeSwitch = true,
                        Childs = new DataContentPageElement[] { element }
                    };

                    page = PageManager.CreatePageElement(null, PageType.Normal, mapContainerElement, null, false, false);
                }
                else
                {
                    // Other elements get their own page with the SlideFromRight animation, and
                    // true for the argument that the map call passes as false.
                    page = PageManager.CreatePageElement(null, PageType.Normal, element, null, true, false, PageAnimationType.SlideFromRight);
                }

                // CreatePageElement can return null, in which case nothing is pushed.
                if (page != null)
                {
                    page.Title = UiHelper.FormatBarTitle(element.Title, element.DesignStylePageSafe());

                    // Pushed onto the shared NavigationState navigation page rather than through
                    // this page's own Navigation.
                    await NavigationState.NavigationPage.Navigation.PushAsync(page);
                }
            }
        }

        /// <summary>
        /// Setting SelectedItem back to null keeps tapped rows from staying highlighted.
        /// </summary>
        void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            this._listView.SelectedItem = null;
        }

        /// <summary>
        /// Row template for the results; it shows only the element title, with a disclosure arrow
        /// on the right, and reads its colors and sizes from the static designStylePage.
        /// </summary>
        private class ListCell : ViewCell
        {
            private LabelExtendedViewDefault title;
            /// <summary>
            /// The view is built once per cell; recycled cells only get their title replaced in
            /// OnBindingContextChanged.
            /// </summary>
            public ListCell()
            {
                View = BuildCellView();
            }

            protected override void OnBindingContextChanged()
            {
                // A null binding context leaves the title text null instead of throwing.
                var parameterItem = (DataContentPageElement)BindingContext;

                this.title.Label.Text = parameterItem?.Title;

                base.OnBindingContextChanged();
            }

            private View BuildCellView()
            {
                // Width of the accessory column that holds the disclosure arrow; the title column
                // takes the rest.
                int accessoryimage_width = 35;

                var parentContainer = new RelativeLayout() { IsClippedToBounds = true };
                parentContainer.BackgroundColor = designStylePage.List.BackgroundColor.ConvertFromHex();

                this.title = new LabelExtendedViewDefault(designStylePage.List.ItemTitleLineCount, designStylePage)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = designStylePage.List.ItemBackgroundColor.ConvertFromHex(),
                    IsClippedToBounds = true,
                    Label = {
                        FontSize = SpecificUiConstants.ListItemTitleTextSize,
                        TextColor = designStylePage.List.ItemTitleTextColor.ConvertFromHex(),
                        HorizontalTextAlignment = TextAlignment.Start
                    }
                };
                this.title.Label.VerticalOptions = LayoutOptions.CenterAndExpand;

                var stackLayout = new StackLayoutDefault
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // Add small arrow to right

                var container_grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true,
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };

                var accessory_holder = new ContentView
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = designStylePage.List.RowHeightPlatform,
                    WidthRequest = accessoryimage_width,
                    Padding = new Thickness(5, 0, 5, 0)
                };
                accessory_holder.Content = new ImageDefault
                {
                    Source = PlatformHelper.Picture("accessory_view_disclosure"),
                    HorizontalOptions = LayoutOptions.Start,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = designStylePage.List.RowHeightPlatform,
                    WidthRequest = accessoryimage_width
                };

                container_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                container_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Column 0 is star-sized for the title, and column 1 is fixed at the accessory
                // width.
                container_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(accessoryimage_width, GridUnitType.Absolute) });


                container_grid.Children.Add(this.title, 0, 1, 0, 1);
                container_grid.Children.Add(accessory_holder, 1, 2, 0, 1);
                stackLayout.Children.Add(container_grid);


                var contentView = new ContentView();
                contentView.HorizontalOptions = LayoutOptions.Fill;
                contentView.VerticalOptions = LayoutOptions.Fill;
                contentView.BackgroundColor = designStylePage.List.BackgroundColor.ConvertFromHex();
                contentView.Padding = 0;

                // The stack layout is pinned to the top-left corner and sized to the parent's full
                // width and height.
                parentContainer.Children.Add(stackLayout,
             Constraint.Constant(0),
             Constraint.Constant(0),
             Constraint.RelativeToParent((RelativeLayout p) =>
             {
                 return p.Width;
             }),
             Constraint.RelativeToParent((RelativeLayout p) =>
             {
                 return p.Height;
             }));

                // With a border, the cell is wrapped in a view whose background is the border
                // color and whose padding of 2 lets that color show as a 2-unit frame around the
                // content.
                if (designStylePage.List.ItemHasBorder)
                {
                    int borderWidth = designStylePage.List.ItemHasBorder ? 2 : 0;

                    var borderHolder = new ContentView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = designStylePage.List.ItemBorderColor.ConvertFromHex(),
                        Padding = borderWidth,
                        Content = parentContainer
                    };
                    contentView.Content = borderHolder;
                }
                else
                {
                    // Without a border the content sits directly in the outer view.
                    contentView.Content = parentContainer;
                }

                return contentView;
            }
        }
    }
}
