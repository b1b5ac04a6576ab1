/*
 * Lets the user pick one item from a shared ObservableCollection<PickerItem>, either from a popup
 * PickerList opened by tapping the editor label or from a search overlay with a text filter. Both
 * routes store the choice in SelectedItem, write its text into the editor label and invoke the
 * itemSelectionChanged callback. PrepareEditorView and CreateSearchItemLayout must both run before
 * any tap, because the handlers built in one use the fields created in the other. The host page
 * forwards back presses, pop requests and page destruction to the hook methods. Items whose ItemId
 * is -1 never appear in search results, and choosing one in the popup counts as no selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Diacritics.Extensions;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using MobileApp.Resources;
using MobileApp.Specific.Ui;
using Rg.Plugins.Popup.Pages;

namespace MobileApp.Ui.Controls
{
    public class PickerSearch
    {
        /// <summary>
        /// The constructor replaces this instance with the caller's collection; the same object is
        /// passed to the picker list and scanned on every search.
        /// </summary>
        private readonly ObservableCollection<PickerItem> itemsList = new ObservableCollection<PickerItem>();
        /// <summary>
        /// Rebuilt on every search and then replaced by a new sorted list, so the field does not
        /// keep pointing at the same list object.
        /// </summary>
        private List<SearchCellElement> searchItemList = new List<SearchCellElement>();

        public PickerItem SelectedItem { get; set; }
        public string DefaultLabel { get; set; }

        /// <summary>
        /// Set just before the popup is pushed and cleared when it is dismissed; the back and pop
        /// hooks use it to decide whether to close the popup.
        /// </summary>
        private bool popupDisplayed;

        private Grid searchItemGridLayout;
        private LabelViewDefault noItemInSearchListLabel;
        private ListViewDefault searchItemListView;

        private Grid itemEditorGrid;
        private LabelExtendedViewDefault itemPickerEditor;
        private PickerList itemsPickerList;
        private View itemsPickerListView;

        private readonly Action itemSelectionChanged;

        public PickerSearch(ObservableCollection<PickerItem> itemsList, Action itemSelectionChanged)
        {
            this.itemsList = itemsList;
            this.itemSelectionChanged = itemSelectionChanged;
        }

        public View PrepareEditorView(DesignStylePage currentDesignStyleApp, int zoneHeight, int displayedLines, ImageSource searchIconSource)
        {

            // The unlabelled boolean arguments are passed through as they stand; zoneHeight is the
            // same height given to the editor label below.
            itemsPickerList = new PickerList(currentDesignStyleApp, true, true, false, zoneHeight);

            itemPickerEditor = new LabelExtendedViewDefault(displayedLines, currentDesignStyleApp)
            {
                HeightRequest = zoneHeight,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 0),
                Label =
                {
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };

            UiHelper.ApplyFontFamily(itemPickerEditor.Label, currentDesignStyleApp.Button.Font);
            // Tapping the label opens the popup picker; see ItemsPickerOpen.
            itemPickerEditor.GestureRecognizers.Add(ItemsPickerOpen());

            Image searchButtonImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                Margin = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = searchIconSource
            };

            TapGestureRecognizer tapGestureRecognition = new TapGestureRecognizer();
            tapGestureRecognition.Tapped += (sender, e) =>
            {
                // When the checker rejects the tap, nothing happens, so a quick second tap does
                // not reopen the overlay.
                if (!DoubleTapChecker.CheckDoubleTap()) return;
                searchItemGridLayout.IsVisible = true;
                // A null filter lists every item except the -1 placeholder, whatever text is left
                // in the search entry.
                GetSearchItemList(null);
                if (searchItemList.Count > 0)
                    searchItemListView.ScrollTo(searchItemList[0], ScrollToPosition.Start, false);
            };

            searchButtonImage.GestureRecognizers.Add(tapGestureRecognition);

            // The label takes the remaining width and the search icon a fixed 40-unit column. The
            // grid starts hidden.
            itemEditorGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(40, GridUnitType.Absolute)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                },
                IsVisible =  false
            };
            itemEditorGrid.Children.Add(itemPickerEditor, 0, 1, 0, 1);
            itemEditorGrid.Children.Add(searchButtonImage, 1, 2, 0, 1);

            // The popup view is built once here and reused each time the popup opens.
            itemsPickerListView = itemsPickerList.BuildView();
            itemsPickerList.DefineSource(itemsList);
            // Removing each handler before adding it leaves exactly one subscription per event on
            // the picker list.
            itemsPickerList.OkClicked -= ItemsPickerListOkClicked;
            itemsPickerList.OkClicked += ItemsPickerListOkClicked;
            itemsPickerList.CancelClicked -= ItemsPickerListCancelClicked;
            itemsPickerList.CancelClicked += ItemsPickerListCancelClicked;
            return itemEditorGrid;
        }

        public View CreateSearchItemLayout(DesignStylePage currentDesignStyleApp, DesignStylePage designStyleSearchList, ImageSource searchImageSource)
        {
            // The header row is 40 + 2 × 2 = 44 units tall; the touch space pads the entry above
            // and below.
            double searchViewButtonHeightPlatform = 40;
            double searchViewTouchSpace = 2;

            searchItemGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor),
                IsClippedToBounds = true,
                Margin = new Thickness(0, 0, 0, Device.RuntimePlatform == Device.iOS ? 10 : 0),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(searchViewButtonHeightPlatform + 2 * searchViewTouchSpace, GridUnitType.Absolute)},
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            // Must be set before the list view creates cells, because the template's parameterless
            // SearchListCell constructor reads this static value.
            SearchListCell.CurrentDesign = designStyleSearchList;

            searchItemListView = new ListViewDefault(designStyleSearchList)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = designStyleSearchList.List.RowHeightPlatform,
                RowHeight = (int)Math.Round(designStyleSearchList.List.RowHeightPlatform
                    + designStyleSearchList.List.ItemPaddingPlatform.Top
                    + designStyleSearchList.List.ItemPaddingPlatform.Bottom),
                ItemTemplate = new DataTemplate(typeof(SearchListCell))
            };

            searchItemListView.ItemTapped += SearchItemListViewItemTapped;
            // The selection is cleared at once so no row stays highlighted; taps are handled in
            // ItemTapped.
            searchItemListView.ItemSelected += SearchItemListViewItemSelected;

            searchItemListView.ItemsSource = searchItemList;

            Grid searchGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,

                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsClippedToBounds = true,

                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(searchViewButtonHeightPlatform, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },

                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(searchViewButtonHeightPlatform + 2 * searchViewTouchSpace, GridUnitType.Absolute)}
                }
            };

            Image searchButtonImage = new Image
            {
                HeightRequest = searchViewButtonHeightPlatform - 10,
                WidthRequest = searchViewButtonHeightPlatform - 10,
                Margin = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = searchImageSource
            };

            searchGridLayout.Children.Add(searchButtonImage, 0, 1, 0, 1);

            EntryViewDefault searchEntry = new EntryViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Entry = { Placeholder = GlobalResources.Search, Keyboard = Keyboard.Plain, BackgroundColor = Color.White },
                Padding = new Thickness(0, searchViewTouchSpace, 5, searchViewTouchSpace)
            };

            // Each keystroke rebuilds the result list from the whole collection.
            searchEntry.Entry.TextChanged += (sender, args) =>
            {
                // Lower-cased and stripped of accents, the same normalisation GetSearchItemList
                // applies to SearchCriteria, so typing "Café" searches for "cafe" and matches a
                // criteria of "CAFE".
                var searchText = args.NewTextValue.ToLower().RemoveDiacritics();
                GetSearchItemList(searchText);
            };

            searchGridLayout.Children.Add(searchEntry, 1, 2, 0, 1);

            noItemInSearchListLabel = new LabelViewDefault(currentDesignStyleApp)
            {
                Margin = new Thickness(0,10,0,0), 
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsVisible = false
            };
            noItemInSearchListLabel.Label.FontSize = 18;
            noItemInSearchListLabel.Label.Text = GlobalResources.SearchNoItemFound;
            noItemInSearchListLabel.Label.TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);

            searchItemGridLayout.Children.Add(searchGridLayout, 0, 0);
            searchItemGridLayout.Children.Add(searchItemListView, 0, 1);
            // The label shares the list's row and sits on top of it; GetSearchItemList shows it
            // only when no result matches.
            searchItemGridLayout.Children.Add(noItemInSearchListLabel, 0, 1);

            searchItemGridLayout.IsVisible = false;
            
            // After a 50 ms delay, the list is filled on the main thread from whatever text the
            // entry holds; a null text lists every item.
            Task.Delay(50).ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var searchText = searchEntry.Entry.Text?.RemoveDiacritics().ToLower();
                    GetSearchItemList(searchText);
                });
            });

            return searchItemGridLayout;
        }

        /// <summary>
        /// Changes only the displayed text; SelectedItem is left as it is.
        /// </summary>
        public void ChangeItemPickerEditorLabel(string text)
        {
            itemPickerEditor.Label.Text = text;
        }

        private void ItemsPickerListOkClicked(object sender, EventArgs e)
        {
            // Closing the popup is queued on the main thread, while the selection below is read
            // straight away.
            Device.BeginInvokeOnMainThread(async () =>
            {
                popupDisplayed = false;

                await NavigationState.NavigationPage.Navigation.PopPopupAsync();
            });

            PickerItem selectedItem = itemsPickerList.SelectedItem();

            // A null result or the -1 placeholder clears the selection and puts the default label
            // back through PickerList.PickerSelector.
            if (selectedItem != null && selectedItem.ItemId != -1)
            {
                SelectedItem = selectedItem;
                itemPickerEditor.Label.Text = selectedItem.ItemText;
            }
            else
            {
                SelectedItem = null;
                itemPickerEditor.Label.Text = PickerList.PickerSelector(DefaultLabel);
            }

            // The callback fires both when an item is chosen and when the selection is cleared.
            itemSelectionChanged();
        }

        private void ProjectsPickerListCancelClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                popupDisplayed = false;

                await NavigationState.NavigationPage.Navigation.PopPopupAsync();
            });
        }

        /// <summary>
        /// Closes the popup and keeps SelectedItem. The back and pop hooks also call it, with null
        /// arguments.
        /// </summary>
        private void ItemsPickerListCancelClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                popupDisplayed = false;

                await NavigationState.NavigationPage.Navigation.PopPopupAsync();
            });
        }

        private TapGestureRecognizer ItemsPickerOpen()
        {
            return new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    if (!DoubleTapChecker.CheckDoubleTap()) return;

                    // Highlights the current selection (null when nothing is chosen) before the
                    // popup appears.
                    itemsPickerList.SelectItem(SelectedItem);

                    // Wraps the reused picker view in a new popup page, shown without animation.
                    PopupPage itemsPickerPopup = new PopupPage
                    {
                        IsAnimationEnabled = false,
                        HasSystemPadding = true,
                        Content = itemsPickerListView
                    };

                    // The flag is set before the push is awaited, so a back press during the push
                    // already sees the popup as open.
                    popupDisplayed = true;
                    await NavigationState.NavigationPage.Navigation.PushPopupAsync(itemsPickerPopup, false);
                }),
                NumberOfTapsRequired = 1
            };
        }

        private void SearchItemListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            if (!DoubleTapChecker.CheckDoubleTap()) return;

            // Rows that are not SearchCellElement are ignored, and the overlay stays open.
            if (!(args.Item is SearchCellElement itemSelected)) return;

            // The first collection item with a matching id wins. If none matches, SelectedItem
            // becomes null, while the label and the callback are left untouched.
            var selectedItem = itemsList.Where(p => p.ItemId == itemSelected.Id).FirstOrDefault();

            SelectedItem = selectedItem;
            if (selectedItem != null)
            {
                itemPickerEditor.Label.Text = selectedItem.ItemText;
                itemSelectionChanged();
            }

            // The overlay closes after any SearchCellElement tap, whether or not a match was
            // found.
            searchItemGridLayout.IsVisible = false;
        }

        private void SearchItemListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            searchItemListView.SelectedItem = null;
        }

        /// <summary>
        /// Rebuilds the visible results for an already normalised filter; null or empty lists
        /// everything.
        /// </summary>
        private void GetSearchItemList(string searchText)
        {
            // The whole rebuild is queued on the main thread, so callers see the new list only
            // after it runs.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (searchItemList != null)
                {
                    // The refreshing indicator is turned off in the finally block even if the
                    // rebuild throws.
                    searchItemListView.IsRefreshing = true;
                    try
                    {
                        searchItemList.Clear();
                        foreach (var p in itemsList)
                        {
                            if (string.IsNullOrEmpty(searchText) || p.SearchCriteria.ToLower().RemoveDiacritics().Contains(searchText))
                            {
                                // The -1 placeholder is never offered as a search result.
                                if(p.ItemId != -1)
                                    searchItemList.Add(new SearchCellElement {Id = p.ItemId, Text = p.ItemText});
                            }
                        }

                        // Results are sorted by displayed text with the default string comparer.
                        searchItemList = searchItemList.OrderBy(x => x.Text).ToList();

                        // Clearing ItemsSource before assigning the new list makes the view reload
                        // it.
                        searchItemListView.ItemsSource = null;
                        searchItemListView.ItemsSource = searchItemList;

                        // A non-empty result scrolls to its first row and hides the empty label;
                        // an empty result shows the label.
                        if (searchItemList.Count > 0)
                        {
                            searchItemListView.ScrollTo(searchItemList[0], ScrollToPosition.Start, false);
                            noItemInSearchListLabel.IsVisible = false;
                        }
                        else
                        {
                            noItemInSearchListLabel.IsVisible = true;
                        }
                    }
                    finally
                    {
                        searchItemListView.IsRefreshing = false;
                    }
                }
            });
        }

        /// <summary>
        /// Cleans up the picker list; does nothing when PrepareEditorView never ran.
        /// </summary>
        public void PageDestroyedHook()
        {
            if (itemsPickerList != null)
            {
                itemsPickerList.CleanUp();
            }
        }

        /// <summary>
        /// Closes the search overlay first, then the popup, and returns true for either; otherwise
        /// defaultResult is returned unchanged. Requires CreateSearchItemLayout to have run.
        /// </summary>
        public bool BackButtonPressedHook(bool defaultResult)
        {
            if (searchItemGridLayout.IsVisible)
            {
                searchItemGridLayout.IsVisible = false;
                return true;
            }
            if (popupDisplayed)
            {
                ItemsPickerListCancelClicked(null, null);
                return true;
            }
            return defaultResult;
        }

        /// <summary>
        /// Same order as BackButtonPressedHook, but returns false to block the pop while it closes
        /// the overlay or popup, and true when neither is open.
        /// </summary>
        public bool PopAllowedHook()
        {
            if (searchItemGridLayout.IsVisible)
            {
                searchItemGridLayout.IsVisible = false;
                return false;
            }
            if (popupDisplayed)
            {
                ItemsPickerListCancelClicked(null, null);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Row data for the search list: the item's id for the lookup after a tap, and the text that
    /// SearchListCell binds to.
    /// </summary>
    public class SearchCellElement
    {
        public int Id { get; set; }
        public string Text { get; set; }
    }
}
