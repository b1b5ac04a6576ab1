/*
 * Builds the part of the event detail page where the current user adds other employees to a new
 * entry, and the empty holders for comment information. A three-column grid holds an icon, a label
 * that opens a multi-select picker popup, and an add button that reveals a searchable overlay
 * list. Both the popup's OK handler and the overlay's tap handler write employee ids to
 * selectedOtherEmployees and rebuild the label text from it. CreateSearchOtherEmployeesLayout has
 * to run before the add button is tapped, because that tap handler uses the overlay grid and
 * search entry it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Ui.Container;
using System.Threading.Tasks;

using MobileApp.Logic;

using MobileApp.Ui.Extension;
using MobileApp.Ui.DefaultView;
using MobileApp.Logic.Service;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Helper;
using MobileApp.Helpers;
using MobileApp.Specific.Resources;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Specific.Logic.ObvaDex;
using Rg.Plugins.Popup.Extensions;
using MobileApp.Ui.Controls;
using System.Text.RegularExpressions;
using Diacritics.Extensions;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    public partial class EventDetailObvaDex : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Builds the other-employees row and returns its grid; the picker, label and handlers are
        /// created only when every guard below passes.
        /// </summary>
        private View PrepareOtherEmployeedGrid(Thickness padding)
        {
            // Both sizes are 30, so the outer columns are 30 + 10 = 40 points wide and the middle
            // label column takes the remaining width.
            const int imageHeight = 30;
            const int addRemoveImageHeight = 30;

            otherEmployeesGrid = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition{Width = new GridLength(addRemoveImageHeight + 10, GridUnitType.Absolute)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(imageHeight + 10, GridUnitType.Absolute)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)}
                },
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            // In read-only mode, with no employee list, or when the employee context is not the
            // current user, the grid is returned with no children, so callers can always add it to
            // the page and otherEmployeesActive is not set.
            if (isReadOnly ||
                eventsByDay.EmployeesForEntries == null ||
                eventsByDay.EmployeesForEntries.Count == 0 ||
                !EmployeeContextObvaDex.IsMe)
            {
                return otherEmployeesGrid;
            }

            // With an existing event selected, the picker is not offered, so it only appears when
            // creating a new entry.
            if (selectedEvent != null)
            {
                return otherEmployeesGrid;
            }

            // Set only after all guards have passed, which marks that the picker and its fields
            // were built on this page.
            otherEmployeesActive = true;

            // Image
            var pickerImage = new Image
            {
                HeightRequest = addRemoveImageHeight,
                WidthRequest = addRemoveImageHeight,
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(47)
            };
            // Column 0 of the single Auto-height row, inside the 40-point left column.
            otherEmployeesGrid.Children.Add(pickerImage, 0, 0);
            // Picker

            otherEmployeesPickerList = new PickerMultiList(currentDesignStyleApp, true, true, true, true, 50);
            // The label acts as the picker field. Its text starts as the selector prompt and is
            // later replaced by the chosen names, up to three wrapped lines.
            otherEmployeesPickerEditor = new LabelExtendedViewDefault(3, currentDesignStyleApp)
            {

                HeightRequest = 70,
                WidthRequest = 200,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10, 0),
                Label =
                {
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    Text = ObvaDexManager.PickerSelector(eventsByDay.EmployeesForEntriesLabel),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 3
                }
            };

            // Applied after construction so the font family overrides whatever the default label
            // view sets.
            UiHelper.ApplyFontFamily(otherEmployeesPickerEditor.Label, "muli_semibold.ttf");

            otherEmployeesGrid.Children.Add(otherEmployeesPickerEditor, 1, 0);
            // Tapping the label opens the multi-select popup described in
            // OtherEmployeesPickerOpen.
            otherEmployeesPickerEditor.GestureRecognizers.Add(OtherEmployeesPickerOpen());

            // Image
            var addRemoveImage = new Image
            {
                HeightRequest = imageHeight,
                WidthRequest = imageHeight,
                Margin = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(10)
            };

            // The add button opens the search overlay instead of the popup, letting the user pick
            // one employee at a time by typing.
            var addRemoveImageTap = new TapGestureRecognizer();
            addRemoveImageTap.Tapped += (sender, e) =>
            {
                // Repeated taps within the checker's window are ignored, so the overlay is not
                // opened and refilled twice.
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }

                if (!isReadOnly)
                {
                    // Clearing the entry and passing an empty filter fills the overlay with every
                    // searchable employee.
                    searchOtherEmployeesGridLayout.IsVisible = true;
                    searchOtherEmployeeEntry.Entry.Text = string.Empty;
                    GetSearchOtherEmployeeList(string.Empty);
                    if (otherEmployeesList.Count > 0)
                    {
                        searchOtherEmployeesListView.ScrollTo(otherEmployeesList[0], ScrollToPosition.MakeVisible, false);
                    }
                }
                return;
            };

            // The tap recognizer sits on the image, so only the right 40-point column responds.
            addRemoveImage.GestureRecognizers.Add(addRemoveImageTap);

            otherEmployeesGrid.Children.Add(addRemoveImage, 2, 0);

            // The popup view is built once here and reused each time the label is tapped;
            // OtherEmployeesPickerOpen wraps this same view in a new PopupPage.
            otherEmployeesPickerListView = otherEmployeesPickerList.BuildView();
            otherEmployeesPickerList.HeaderLabel(eventsByDay.EmployeesForEntriesLabel);
            // The picker is given the otherEmployeesList collection, the same collection that the
            // search overlay filters, so both work from one set of items.
            otherEmployeesPickerList.DefineSource(otherEmployeesList);
            // Unsubscribing before subscribing leaves exactly one subscription for each handler,
            // so a single OK or Cancel runs its handler only once.
            otherEmployeesPickerList.OkClicked -= OtherEmployeesPickerListOkClicked;
            otherEmployeesPickerList.OkClicked += OtherEmployeesPickerListOkClicked;
            otherEmployeesPickerList.CancelClicked -= OtherEmployeesPickerListCancelClicked;
            otherEmployeesPickerList.CancelClicked += OtherEmployeesPickerListCancelClicked;

            return otherEmployeesGrid;
        }

        /// <summary>
        /// Appends one PickerItem per employee, with a running index from 0. The list is not
        /// cleared first, so calling it twice would add each employee twice.
        /// </summary>
        private void BuildOtherEmployeeList()
        {
            int i = 0;
            // The four colors are converted once, before the loop, and shared by every item.
            var itemTitleBackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.BackgroundColor);
            var itemTitleTextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor);
            var itemSubTitleTextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor);
            var itemSubTitleBackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.BackgroundColor);

            foreach (var employee in eventsByDay.EmployeesForEntries)
            {
                // HideInSearch is true for the current user, so that entry stays in the popup
                // picker but GetSearchOtherEmployeeList skips it in the overlay.
                otherEmployeesList.Add(new PickerItem(employee.Id, employee.Label, null, i++,
                    itemTitleBackgroundColor,
                    itemTitleTextColor,
                    itemSubTitleTextColor,
                    itemSubTitleBackgroundColor)
                {
                    HideInSearch = employee.IsMe,
                });
            }
        }

        /// <summary>
        /// Returns a single-tap recognizer whose command shows the shared picker view inside a new
        /// non-animated popup page.
        /// </summary>
        private TapGestureRecognizer OtherEmployeesPickerOpen()
        {
            return new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // Quick repeated taps are dropped, which prevents pushing two popups.
                    if (!DoubleTapChecker.CheckDoubleTap())
                    {
                        return;
                    }
                    // Preselects the items whose ids are already in selectedOtherEmployees, so
                    // choices made through the search overlay appear checked when the popup opens.
                    otherEmployeesPickerList.SelectItems(otherEmployeesList.Where(e => selectedOtherEmployees.Contains(e.ItemId)).ToList());
                    var popupPage = new Rg.Plugins.Popup.Pages.PopupPage
                    {
                        IsAnimationEnabled = false,
                        HasSystemPadding = true,
                        Content = otherEmployeesPickerListView
                    };
                    // Set before the push so the OK and Cancel handlers know a popup is open and
                    // must be popped.
                    popupDisplayed = true;
                    await NavigationState.NavigationPage.Navigation.PushPopupAsync(popupPage, false);
                }),
                NumberOfTapsRequired = 1

            };
        }

        /// <summary>
        /// Closes the popup and makes the picker's current selection the new
        /// selectedOtherEmployees, replacing earlier choices, including ones added through the
        /// search overlay.
        /// </summary>
        private void OtherEmployeesPickerListOkClicked(object sender, EventArgs e)
        {
            // The pop is queued on the main thread and not awaited, so the selection below is read
            // and applied while the popup is still closing.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (popupDisplayed)
                {
                    // The flag is cleared before popping, so a second OK or Cancel queued in the
                    // meantime does not pop another page.
                    popupDisplayed = false;
                    await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
                }
            });

            IList<PickerItem> x = otherEmployeesPickerList.SelectedItems();

            selectedOtherEmployees = x.Select(s => s.ItemId).ToList();

            if (x != null && x.Count > 0)
            {
                // Selected names are joined in the picker's order, for example "Ann, Bob"; with
                // nothing selected, the label returns to the selector prompt.
                otherEmployeesPickerEditor.Label.Text = string.Join(", ", x.Select(s => s.ItemText));
            }
            else
            {
                otherEmployeesPickerEditor.Label.Text = ObvaDexManager.PickerSelector(eventsByDay.EmployeesForEntriesLabel);
            }
        }

        /// <summary>
        /// Only closes the popup; selectedOtherEmployees and the label text keep their previous
        /// values.
        /// </summary>
        private void OtherEmployeesPickerListCancelClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (popupDisplayed)
                {
                    popupDisplayed = false;
                    await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
                }
            });
        }

        /// <summary>
        /// Builds the hidden search overlay: a 44-point top row (40 + 2 × 2) holding the icon and
        /// entry, and a star-height row where the result list and the no-result label share the
        /// space.
        /// </summary>
        private void CreateSearchOtherEmployeesLayout()
        {
            const double searchImageSizeRequest = 40;
            const double padding = 2;

            searchOtherEmployeesGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor),
                IsClippedToBounds = true,
                Padding = 0,
                Margin = new Thickness(0, 0, 0, (Device.RuntimePlatform == Device.iOS) ? 10 : 0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = GridLength.Star}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength(searchImageSizeRequest + (2 * padding), GridUnitType.Absolute)},
                    new RowDefinition {Height = GridLength.Star}
                }
            };

            // SearchListCell reads its design from this static value, so it is set before the list
            // view's template creates any cells.
            SearchListCell.CurrentDesign = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.event_detail", false).Element.DesignStylePageSafe();
            // RowHeight is the platform row height plus top and bottom item padding, rounded. For
            // example, 40 + 5 + 5 gives 50.
            searchOtherEmployeesListView = new ListViewDefault(CurrentDesignStyleList)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = CurrentDesignStyleList.List.RowHeightPlatform,
                RowHeight = (int)Math.Round(CurrentDesignStyleList.List.RowHeightPlatform + CurrentDesignStyleList.List.ItemPaddingPlatform.Top + CurrentDesignStyleList.List.ItemPaddingPlatform.Bottom),
                ItemTemplate = new DataTemplate(typeof(SearchListCell)),
            };

            // Tapping a row adds that employee. Clearing the selection in the ItemSelected handler
            // lets the same row be tapped again with no highlight left behind.
            searchOtherEmployeesListView.ItemTapped += SearchOtherEmployeeListViewItemTapped;
            searchOtherEmployeesListView.ItemSelected += SearchOtherEmployeeListViewItemSelected;
            searchOtherEmployeesListView.ItemsSource = searchOtherEmployeesList;

            var searchOtherEmployeesEntryGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsClippedToBounds = true,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = searchImageSizeRequest},
                    new ColumnDefinition{Width = GridLength.Star},
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength(searchImageSizeRequest + (2 * padding), GridUnitType.Absolute)}
                },
            };

            var searchLogo = new Image
            {
                HeightRequest = searchImageSizeRequest - 10,
                WidthRequest = searchImageSizeRequest - 10,
                Margin = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(11)
            };
            // The four-argument Add uses exclusive right and bottom bounds, so (0, 1, 0, 1) puts
            // the icon in column 0, row 0.
            searchOtherEmployeesEntryGrid.Children.Add(searchLogo, 0, 1, 0, 1);

            searchOtherEmployeeEntry = new EntryViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, padding, 0, padding)
            };

            searchOtherEmployeeEntry.Entry.Placeholder = SpecificResourcesAccessor.GetString("search");
            searchOtherEmployeeEntry.Entry.Keyboard = Keyboard.Plain;
            searchOtherEmployeeEntry.Entry.BackgroundColor = Color.White;
            searchOtherEmployeeEntry.Entry.ClearButtonVisibility = ClearButtonVisibility.WhileEditing;

            searchOtherEmployeeEntry.Entry.TextChanged += (sender, args) =>
            {
                // Input is lowercased and stripped of diacritics, the same treatment given to each
                // item's SearchCriteria, so typing "elo" matches "Élo".
                string searchRequest = args.NewTextValue.ToLower().RemoveDiacritics();
                GetSearchOtherEmployeeList(searchRequest);
                return;
            };

            searchOtherEmployeesEntryGrid.Children.Add(searchOtherEmployeeEntry, 1, 2, 0, 1);

            // NoItem
            noItemInOtherEmployeeListLabel = new LabelViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsVisible = false
            };
            // The no-result label starts hidden. GetSearchOtherEmployeeList shows it when the
            // filter leaves no rows.
            noItemInOtherEmployeeListLabel.Label.FontSize = 18;
            noItemInOtherEmployeeListLabel.Label.Text = SpecificResourcesAccessor.GetString("SearchNoItemFound");
            noItemInOtherEmployeeListLabel.Label.TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);


            // Group
            searchOtherEmployeesGridLayout.Children.Add(searchOtherEmployeesEntryGrid, 0, 0);
            searchOtherEmployeesGridLayout.Children.Add(searchOtherEmployeesListView, 0, 1);
            // The list and the no-result label share row 1, so the label draws over an empty list.
            searchOtherEmployeesGridLayout.Children.Add(noItemInOtherEmployeeListLabel, 0, 1);

            // Spans column 0 and rows 0–1 of generalGridLayout, covering that area of the page
            // while visible. It stays hidden until the add button is tapped.
            generalGridLayout.Children.Add(searchOtherEmployeesGridLayout, 0, 1, 0, 2);
            searchOtherEmployeesGridLayout.IsVisible = false;
            // Focus is requested after a 50 ms delay and sent back to the UI thread, because the
            // continuation runs off the main thread.
            Task.Delay(50).ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    searchOtherEmployeeEntry.Entry.Focus();
                });
            });
        }

        /// <summary>
        /// Filters otherEmployeesList into searchOtherEmployeesList. It expects searchText already
        /// lowercased and stripped of diacritics; an empty or null text matches every item.
        /// </summary>
        private void GetSearchOtherEmployeeList(string searchText)
        {

            // All work is queued on the main thread because it changes the list view. The list is
            // filled after this method returns, not during the call.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (searchOtherEmployeesList != null)
                {
                    // IsRefreshing is turned on for the rebuild and turned off in the finally
                    // block, so an exception while filtering does not leave the spinner running.
                    searchOtherEmployeesListView.IsRefreshing = true;

                    try
                    {
                        searchOtherEmployeesList.Clear();
                        foreach (PickerItem item in otherEmployeesList)
                        {
                            if (String.IsNullOrEmpty(searchText) || item.SearchCriteria.ToLower().RemoveDiacritics().Contains(searchText))
                            {
                                // Items with id -1 and items marked HideInSearch, which is the
                                // current user, never appear in the overlay even when their text
                                // matches.
                                if (item.ItemId != -1 && !item.HideInSearch)
                                {
                                    searchOtherEmployeesList.Add(new SearchCellElement
                                    {
                                        Id = item.ItemId,
                                        Text = item.ItemText
                                    });
                                }
                            }
                        }
                        // OrderBy produces a new list and the field now points to it, so the list
                        // view, still bound to the old instance, is reset to null and rebound to
                        // show the sorted rows.
                        searchOtherEmployeesList = searchOtherEmployeesList.OrderBy(x => x.Text).ToList();
                        searchOtherEmployeesListView.ItemsSource = null;
                        searchOtherEmployeesListView.ItemsSource = searchOtherEmployeesList;

                        // The list is scrolled to its first row when there are results; otherwise
                        // the no-result label is shown over the empty list.
                        if (searchOtherEmployeesList.Count > 0)
                        {
                            searchOtherEmployeesListView.ScrollTo(searchOtherEmployeesList[0], ScrollToPosition.MakeVisible, false);
                            noItemInOtherEmployeeListLabel.IsVisible = false;
                        }
                        else
                        {
                            noItemInOtherEmployeeListLabel.IsVisible = true;
                        }
                    }
                    finally
                    {
                        searchOtherEmployeesListView.IsRefreshing = false;
                    }
                }
            });
        }

        /// <summary>
        /// Adds the tapped employee to the selection and closes the overlay. The picker popup is
        /// not involved; it picks up the change through preselection the next time it opens.
        /// </summary>
        private void SearchOtherEmployeeListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            if (!DoubleTapChecker.CheckDoubleTap())
            {
                return;
            }

            if (args.Item is SearchCellElement element)
            {
                // The Contains check keeps each id in the list only once, so tapping the same
                // employee twice changes nothing.
                if (!selectedOtherEmployees.Contains(element.Id))
                {
                    selectedOtherEmployees.Add(element.Id);
                }

                // Names are rebuilt from otherEmployeesList, so the label shows them in list order
                // rather than tap order. For example, tapping Bob and then Ann still gives "Ann,
                // Bob" if Ann comes first.
                var x = otherEmployeesList.Where(p => selectedOtherEmployees.Contains(p.ItemId));
                if (selectedOtherEmployees != null && selectedOtherEmployees.Count > 0)
                {
                    otherEmployeesPickerEditor.Label.Text = string.Join(", ", x.Select(s => s.ItemText));
                }
                else
                {
                    otherEmployeesPickerEditor.Label.Text = ObvaDexManager.PickerSelector(eventsByDay.EmployeesForEntriesLabel);
                }
                // The overlay is hidden after each pick, so adding another employee means tapping
                // the add button again.
                searchOtherEmployeesGridLayout.IsVisible = false;
                return;
            }
        }

        private void SearchOtherEmployeeListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection right away means the row keeps no highlight and tapping it
            // again still raises ItemTapped.
            searchOtherEmployeesListView.SelectedItem = null;
        }

        /// <summary>
        /// Returns the comment-info view when the day enables it, or when the selected event
        /// already has comment text or at least one picture link. Otherwise it returns the empty
        /// white infoCommentGrid.
        /// </summary>
        private View PrepareInfoCommentGrid(Thickness padding)
        {
            infoCommentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)}
                },
                BackgroundColor = Color.White,
                Padding = padding
            };

            bool showCommentInfoView = eventsByDay.CommentInfoActive;
            // Existing comment data forces the view on even when the day turns the feature off, so
            // saved comments and pictures stay visible.
            if (!showCommentInfoView && (selectedEvent != null) && (selectedEvent.CommentInfo != null))
            {
                if (!string.IsNullOrEmpty(selectedEvent.CommentInfo.Comment) ||
                    selectedEvent.CommentInfo.PictureLinks.Count > 0)
                {
                    showCommentInfoView = true;
                }
            }

            if (!showCommentInfoView)
            {
                return infoCommentGrid;
            }

            // commentInfoView is set only in this branch, and the grid and padding built above are
            // not used when the comment view is returned.
            commentInfoView = new CommentInfoView(DayDetailObvaDex.CurrentDesignStyleList, eventsByDay.SpeechToText);
            return commentInfoView.BuildView();
        }

        /// <summary>
        /// Creates an empty vertical stack with no spacing, keeps it in infoCommentByTaskStack for
        /// filling later, and returns it for placement on the page.
        /// </summary>
        private View PrepareInfoCommentForTasksContainer(Thickness padding)
        {
            infoCommentByTaskStack = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Vertical,
                Padding = padding,
                Margin = new Thickness(0),
                Spacing = 0,
            };
            return infoCommentByTaskStack;
        }


    }
}
