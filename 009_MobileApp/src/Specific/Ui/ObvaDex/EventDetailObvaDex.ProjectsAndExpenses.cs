/*
 * Drives the project, search and expense parts of the event detail page. Choosing a project,
 * through the picker popup or the search list, sets selectedProject and then calls
 * ProjectSelectionChanged, which updates the travel time, the task grid and the furniture button.
 * The search list is rebuilt from projectsList on every text change. Expense rows are built from
 * the linked-to-work-time catalog expenses. Events raised by the cells go through the shared
 * ObvaDexManager and come back to ExpenseCellEventReceived, which filters them by viewInstance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using Diacritics.Extensions;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Resources;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    public partial class EventDetailObvaDex : ContentPageExtended, IApiCallerDone
    {
        private void DisplayOrHideBonusDefinitionPicker()
        {
            // The picker may not have been created yet, so nothing is shown or hidden until it
            // exists.
            if (bonusDefinitionPicker == null) return;

            // Visible only when bonus definitions exist and three checks all pass: an all-day
            // event needs BonusAllDay, a non-work-time kind needs BonusAbsence, and a toggled
            // pause needs BonusPause. For example, with BonusAllDay false and the all-day switch
            // on, the picker is hidden whatever the other flags are.
            bonusDefinitionPicker.IsVisible =
                eventsByDay.BonusDefinitions != null && eventsByDay.BonusDefinitions.Count > 0 &&
                (eventsByDay.BonusAllDay || !allDaySwitch.IsToggled) &&
                (eventsByDay.BonusAbsence || currentEventKind == EventKind.WorkTime) &&
                (eventsByDay.BonusPause || !pauseSwitch.IsToggled);
        }

        private void ProjectsPickerListOkClicked(object sender, EventArgs e)
        {
            // Closing the popup is posted to the main thread and awaited there. The selection
            // below is read at once, without waiting for the popup to close.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The flag is cleared before popping, so a second OK or Cancel that lands before
                // the pop finishes does not pop a second page.
                if (popupDisplayed)
                {
                    popupDisplayed = false;
                    await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
                }
            });

            var selectedItem = projectsPickerList.SelectedItem();
            // ItemId -1 stands for the no-project entry in the picker list. It clears
            // selectedProject and puts back the placeholder text built from the ProjectLabel.
            if (selectedItem != null && selectedItem.ItemId != -1)
            {
                selectedProject = selectedItem;
                projectPickerEditor.Label.Text = selectedItem.ItemText;
            }
            else
            {
                selectedProject = null;
                projectPickerEditor.Label.Text = ObvaDexManager.PickerSelector(eventsByDay.ProjectLabel);
            }

            // Runs on both branches, so clearing the project also hides the task grid and the
            // furniture button.
            ProjectSelectionChanged();
        }

        private void ProjectsPickerListCancelClicked(object sender, EventArgs e)
        {
            // Only pops when OK has not already done so. The selection stays unchanged.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (popupDisplayed)
                {
                    popupDisplayed = false;
                    await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
                }
            });
        }

        private TapGestureRecognizer ProjectsPickerOpen()
        {
            return new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    // Repeated taps are ignored, so one popup is pushed per tap.
                    if (!DoubleTapChecker.CheckDoubleTap()) return;

                    // Preselects the current project so the list opens on it. When selectedProject
                    // is null, the list shows whatever SelectItem does with null.
                    projectsPickerList.SelectItem(selectedProject);

                    var popUpPage = new Rg.Plugins.Popup.Pages.PopupPage()
                        {IsAnimationEnabled = false, HasSystemPadding = true};

                    // The same projectsPickerListView instance is reused as content for every new
                    // popup page.
                    popUpPage.Content = projectsPickerListView;
                    // Set before the push so that OK and Cancel know there is a popup to pop.
                    popupDisplayed = true;

                    await NavigationState.NavigationPage.Navigation.PushPopupAsync(popUpPage, false);
                }),
                NumberOfTapsRequired = 1
            };
        }

        private void ProjectSelectionChanged()
        {
            // Travel time is applied first, before the visibility updates, and only while a
            // project is selected.
            CheckAndApplyDefaultTravelTime();

            if (taskGridContainer != null)
            {
                // The task grid needs a project and is also hidden while the pause switch is on.
                if (selectedProject == null)
                    taskGridContainer.IsVisible = false;
                else
                    taskGridContainer.IsVisible = !pauseSwitch.IsToggled;
            }

            // Set buttom visibel or not
            openFurnitureButton.IsVisible = ((eventsByDay.CanUserManageFurnitures) && selectedProject != null &&
                                             !isReadOnly);
        }

        private void CheckAndApplyDefaultTravelTime()
        {
            // With no project selected, the travel time picker keeps its current value.
            if (selectedProject != null)
            {
                // Get Project          
                var projectId = selectedProject.ItemId;
                // Matches the picker item's ItemId against the project Ids in eventsByDay. An id
                // with no match leaves the travel time as it is.
                var project = eventsByDay.Projects.Where(p => p.Id == projectId).FirstOrDefault();
                // The default travel time replaces the picker value only for all-day events, and
                // only when travel time is active and linked to work time.
                if (project != null && allDaySwitch.IsToggled && eventsByDay.TravelTimeActive &&
                    eventsByDay.TravelTimeLinkedToWorkTime)
                    travelTimePicker.Time = project.DefaultTravelTime;
            }
        }

        // Search Project
        private void CreateSearchProjectLayout()
        {
            // itemHeight and margins size the search header. The header row is 40 + 2 * 2 = 44,
            // and the search icon is 40 - 10 = 30 square.
            var itemHeight = 40;
            var margins = 2;

            searchProjectGridLayout = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            searchProjectGridLayout.BackgroundColor =
                DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor);
            searchProjectGridLayout.IsClippedToBounds = true;
            // On iOS a bottom margin of 10 is added under the search grid. Other platforms get
            // none.
            searchProjectGridLayout.Margin = new Thickness(0, 0, 0, Device.RuntimePlatform == Device.iOS ? 10 : 0);
            searchProjectGridLayout.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
            };
            // Row 0 holds the search header and row 1 takes the remaining height for the results
            // list and the empty-result label.
            searchProjectGridLayout.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition {Height = new GridLength(itemHeight + 2 * margins)},
                new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
            };

            // 
            // Search bar
            //
            SearchListCell.CurrentDesign = DataContentSearchHelper
                .GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.event_detail")
                .Element.DesignStylePageSafe();

            searchProjectListView = new ListViewDefault(CurrentDesignStyleList);
            searchProjectListView.VerticalOptions = LayoutOptions.FillAndExpand;
            searchProjectListView.HorizontalOptions = LayoutOptions.FillAndExpand;
            // HeightRequest uses the bare platform row height, while RowHeight below adds the
            // item's top and bottom padding. For example, 44 + 4 + 4 gives a RowHeight of 52.
            searchProjectListView.HeightRequest = CurrentDesignStyleList.List.RowHeightPlatform;

            searchProjectListView.RowHeight = (int)Math.Round(CurrentDesignStyleList.List.RowHeightPlatform +
                                                              CurrentDesignStyleList.List.ItemPaddingPlatform.Top +
                                                              CurrentDesignStyleList.List.ItemPaddingPlatform.Bottom);
            searchProjectListView.ItemTemplate = new DataTemplate(typeof(SearchListCell));
            searchProjectListView.ItemTapped += SearchProjectListViewItemTapped;
            searchProjectListView.ItemSelected += SearchProjectListViewItemSelected;
            // The list is bound to the current searchProjectList. GetSearchProjectList replaces
            // that list and binds the view again.
            searchProjectListView.ItemsSource = searchProjectList;

            //
            // Layout
            //
            var searchProjectGridHeaderLayout = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            searchProjectGridHeaderLayout.BackgroundColor =
                DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor);
            searchProjectGridHeaderLayout.IsClippedToBounds = true;
            searchProjectGridHeaderLayout.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition {Width = new GridLength(itemHeight, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
            };
            searchProjectGridHeaderLayout.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition {Height = new GridLength(itemHeight + 2 * margins)},
            };

            var searchImage = new Image
            {
                HeightRequest = itemHeight - 10,
                WidthRequest = itemHeight - 10,
                Margin = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(11)
            };
            // The image spans column 0, row 0 of the header. Column 0 has the same width as
            // itemHeight.
            searchProjectGridHeaderLayout.Children.Add(searchImage, 0, 1, 0, 1);

            // searchBar
            var searchEntry = new EntryViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, margins, 0, margins),
            };

            searchEntry.Entry.Placeholder = SpecificResourcesAccessor.GetString("search");
            searchEntry.Entry.Keyboard = Keyboard.Plain;
            searchEntry.Entry.BackgroundColor = Color.White;
            // The raw entry text is passed on. GetSearchProjectList lower-cases it and strips
            // diacritics before comparing it against lower-cased, diacritic-free criteria.
            searchEntry.Entry.TextChanged += (sender, args) => GetSearchProjectList(args.NewTextValue);

            // The entry fills column 1, the star-sized remainder of the header.
            searchProjectGridHeaderLayout.Children.Add(searchEntry, 1, 2, 0, 1);

            // noItemLabel
            noItemInProjectListLabel = new LabelViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsVisible = false
            };

            noItemInProjectListLabel.Label.FontSize = 18;
            noItemInProjectListLabel.Label.Text =
                SpecificResourcesAccessor.GetString("SearchNoItemFound");
            noItemInProjectListLabel.Label.TextColor =
                DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);

            // Layout
            searchProjectGridLayout.Children.Add(searchProjectGridHeaderLayout, 0, 0);
            searchProjectGridLayout.Children.Add(searchProjectListView, 0, 1);
            // The label shares row 1 with the results list. Only its IsVisible flag decides
            // whether it shows over the list.
            searchProjectGridLayout.Children.Add(noItemInProjectListLabel, 0, 1);
            // The search grid spans column 0 and rows 0 to 1 of the page's general grid. It stays
            // hidden until something sets IsVisible.
            generalGridLayout.Children.Add(searchProjectGridLayout, 0, 1, 0, 2);
            searchProjectGridLayout.IsVisible = false;

            // Without free project selection the header row collapses to height 0, which leaves
            // only the result list visible.
            if (!eventsByDay.FreeProjectSelection)
                searchProjectGridLayout.RowDefinitions[0].Height = 0;

            // After reslution change we update the cell size
            Task.Delay(50).ContinueWith(task => { Device.BeginInvokeOnMainThread(() => searchProjectListView.ForceLayout()); });
        }

        private void GetSearchProjectList(string searchText)
        {
            // The rebuild runs on the main thread because it changes the list view's bound
            // collection and its visual state.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Nothing happens until searchProjectList exists.
                if (searchProjectList != null)
                {
                    searchProjectListView.IsRefreshing = true;

                    try
                    {
                        // The list is emptied and filled again from all of projectsList on every
                        // keystroke. Results are never narrowed from the previous search.
                        searchProjectList.Clear();

                        foreach (var project in projectsList)
                        {
                            // An empty or null search text matches every project. Otherwise each
                            // project's SearchCriteria is lower-cased and stripped of diacritics
                            // before the substring test, and so is the search text.
                            if (string.IsNullOrEmpty(searchText) ||
                                project.SearchCriteria.ToLower().RemoveDiacritics().Contains(searchText.ToLower().RemoveDiacritics()))
                            {
                                // The no-project entry (ItemId -1) is left out of the search
                                // results even when it matches.
                                if (project.ItemId != -1)
                                {
                                    searchProjectList.Add(new SearchCellElement
                                    {
                                        Id = project.ItemId,
                                        Text = project.ItemText,
                                    });
                                }
                            }
                        }

                        // OrderBy builds a new list, so the field now points to a new object. The
                        // list view has to be bound to it again below.
                        searchProjectList = searchProjectList.OrderBy(x => x.Text).ToList();

                        //itemsSource has change we should update the listview and select it
                        searchProjectListView.ItemsSource = null;
                        // Resetting ItemsSource to null first and then assigning it makes the view
                        // reload the rows from the sorted list.
                        searchProjectListView.ItemsSource = searchProjectList;
                        if (searchProjectList.Count > 0)
                        {
                            // Scrolls to the first result without animation, so a new search
                            // starts at the top of the list.
                            searchProjectListView.ScrollTo(searchProjectList[0], ScrollToPosition.Start, false);
                            noItemInProjectListLabel.IsVisible = false;
                        }
                        else
                        {
                            // With no matches the label shows in row 1 in place of the empty list.
                            noItemInProjectListLabel.IsVisible = true;
                        }
                    }
                    finally
                    {
                        // Runs in finally, so the refresh indicator is cleared even if the rebuild
                        // throws.
                        searchProjectListView.IsRefreshing = false;
                    }
                }
            });
        }

        private void SearchProjectListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            // Repeated taps are ignored, so one tap applies one selection.
            if (!DoubleTapChecker.CheckDoubleTap()) return;

            var searchCell = args.Item as SearchCellElement;

            if (searchCell != null)
            {
                // Maps the tapped cell's Id back to the picker item in projectsList. With no
                // match, selectedProject becomes null, but the label and dependent controls are
                // not updated.
                var selectedTask = projectsList.Where(p => p.ItemId == searchCell.Id).FirstOrDefault();
                selectedProject = selectedTask;

                if (selectedTask != null)
                {
                    projectPickerEditor.Label.Text = selectedTask.ItemText;
                    ProjectSelectionChanged();
                }

                // The search grid is hidden after any tap on a search cell, whether or not a
                // project was found.
                searchProjectGridLayout.IsVisible = false;
            }
        }

        private void SearchProjectListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clears the highlight straight away. Choosing a project is handled only by the tap
            // handler.
            searchProjectListView.SelectedItem = null;
        }

        private void CreateAndAddExpenseListView()
        {
            // Remove old 
            if (expenseListView != null)
            {
                // Detaches the previous list from the grid, so repeated calls do not stack list
                // views in the same cell.
                expenseGrid.Children.Remove(expenseListView);
                expenseListView = null;
            }

            // RetainElement keeps one cell instance for each item.
            var cachingStrategy = ListViewCachingStrategy.RetainElement;

            // Create the list
            expenseListView = new ListViewDefault(CurrentDesignStyleList, cachingStrategy)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(typeof(ExpenseListCell))
            };

            expenseListView.ItemSelected += ExpenseListViewItemSelected;
            // The view binds to expenseList, which InitExpenseContent fills before calling this
            // method.
            expenseListView.ItemsSource = expenseList;

            expenseGrid.Children.Add(expenseListView, 0, 0);

            // Row 0 is sized from the item count plus a fixed 220. For example, 3 expenses with a
            // 50 row height give 3 * 50 + 220 = 370.
            expenseGrid.RowDefinitions[0].Height = (double)expenseList.Count * CurrentDesignStyleList.List.RowHeightPlatform + 220;
        }

        private void ExpenseListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clears the selection highlight. Rows are changed only through their own controls and
            // the cell events.
            expenseListView.SelectedItem = null;
        }

        private void InitExpenseContent()
        {
            // Removing the handler before adding it keeps a single subscription on the shared
            // manager, even when this method runs more than once.
            ObvaDexManager.Instance().ExpenseCellEvent -= ExpenseCellEventReceived;
            ObvaDexManager.Instance().ExpenseCellEvent += ExpenseCellEventReceived;

            Device.BeginInvokeOnMainThread(() =>
            {
                // List of Expene Content

                if (eventsByDay.Expenses != null)
                {
                    // Catalog expenses not linked to work time get no row.
                    foreach (var expense in eventsByDay.Expenses)
                    {
                        // check if expense is linked to work time
                        if (expense.LinkedToWorkTime)
                        {
                            // Is Expense already selected
                            ExpenseContainer selectedExpense = null;

                            // Reuses the event's saved expense with the same CatalogId, if there
                            // is one, so existing quantity, remark and pictures are shown.
                            if (selectedEvent != null && selectedEvent.Expenses != null)
                            {
                                // Find if same expense already exists
                                selectedExpense = selectedEvent.Expenses
                                    .Where(e => e.CatalogId == expense.CatalogId)
                                    .FirstOrDefault();
                            }

                            // hide item when read only and not selected
                            if (isReadOnly && (selectedExpense == null || !selectedExpense.ExpenseId.HasValue ||
                                               selectedExpense.ExpenseId.Value <= 0))
                            {
                                // In read-only mode, only expenses the event already holds with a
                                // positive ExpenseId are listed.
                                continue;
                            }

                            if (selectedExpense == null)
                            {
                                // A catalog expense with no saved entry gets a clone of the
                                // catalog item. Edits then go to the copy, not to
                                // eventsByDay.Expenses.
                                selectedExpense = expense.Clone();
                            }

                            // Add New Expense
                            expenseList.Add(new ExpenseContainerNotify(selectedExpense, viewInstance)
                            {
                                StatesBgColor = eventsByDay.StatesBgColor,
                                StatesPictures = eventsByDay.StatesPictures,
                                ByDayForValidation = byDayValidationByPm || byDayValidationBySup
                            });
                        }
                    }
                }

                // Now recreate the list
                CreateAndAddExpenseListView();
            });
        }

        public void ExpenseCellEventReceived(object sender, ExpenseCellEventArgs e)
        {
            // The manager instance is shared, so each page drops events that carry another view's
            // instance.
            if (e.ViewInstance != viewInstance)
            {
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                var quantity = 1; // 1 for Piece unit

                // Find 
                var found = expenseList.ToList().FindIndex(x => x.CatalogId == e.CatalogId);
                if (found != -1)
                {
                    // Found
                    var exp = expenseList[found];

                    // Act
                    switch (e.Type)
                    {
                        case ExpenseCellActionType.Photo:
                        {
                            // Set / remove Image Link
                            if (e.Content != "REMOVE")
                            {
                                // Set
                                exp.IsChecked = true;
                                // Attaching a photo also checks the expense. If a quantity is
                                // required and missing or zero, it is set to 1.
                                if (exp.NeedsQuantity && (!exp.Quantity.HasValue || exp.Quantity == 0))
                                {
                                    exp.Quantity = quantity;
                                }

                                if (exp.PictureLinks == null)
                                {
                                    exp.PictureLinks = new List<PictureContainerNotify>();
                                }

                                // Find Picture
                                PictureContainerNotify foundPic = null;
                                // When the event carries a picture id, an existing link with that
                                // id is updated in place instead of a new one being added.
                                if (e.Id.HasValue)
                                {
                                    foundPic = exp.PictureLinks.Where(p => p.Id == e.Id.Value).FirstOrDefault();
                                }

                                if (foundPic == null)
                                {
                                    // Not Found
                                    var idPic = e.Id.HasValue ? e.Id.Value : -1;

                                    // Virtual Ids
                                    if (idPic == -1)
                                    {
                                        // Pre-decrement gives each new unsaved picture a fresh id
                                        // from the shared counter. For example, a counter at -3
                                        // yields -4 and is left at -4.
                                        idPic = --ObvaDexManager.VirtualPictureId;
                                    }

                                    exp.PictureLinks.Add(new PictureContainerNotify()
                                    {
                                        Id = idPic,
                                        PictureLink = e.Content,
                                        IsModified = true,
                                    });
                                }
                                else
                                {
                                    // Exists
                                    foundPic.PictureLink = e.Content;
                                    foundPic.IsModified = true;
                                }

                            }
                            else if (e.Content == "REMOVE" && exp.PictureLinks != null)
                            {
                                // A removal keeps the picture in the list and marks it modified,
                                // with a "REMOVE" link. Removal without an id does nothing.
                                if (e.Id.HasValue)
                                {
                                    var foundPic = exp.PictureLinks.Where(p => p.Id == e.Id.Value).FirstOrDefault();
                                    if (foundPic != null)
                                    {
                                        foundPic.IsModified = true;
                                        foundPic.PictureLink = @"REMOVE";
                                    }
                                }
                            }

                            var savedControl = ObvaDexManager.Instance().CurrentPhotoGrid;
                            // The photo grid is refreshed only when the event allows it. A Photo
                            // event with catalog id -1, null content and no id is then sent to
                            // every registered listener.
                            if (savedControl != null && !e.NoGridRefresh)
                            {
                                savedControl.RefreshPhotoGridLayout();
                                ObvaDexManager.Instance()
                                    .SendCellEventToRegistered(new ExpenseCellEventArgs(viewInstance, null,
                                        ExpenseCellActionType.Photo, -1, null, noGridRefresh: false));
                            }

                            // Flipping the flag guarantees a changed value on every photo event,
                            // even when nothing else on the row changed.
                            exp.RefreshPictureIcon = !exp.RefreshPictureIcon;
                            break;
                        }
                        case ExpenseCellActionType.Commentary:
                        {
                            exp.Remark = e.Content;
                            // A non-empty remark checks the expense and applies the same default
                            // quantity of 1. Clearing the remark leaves IsChecked as it was.
                            if (!string.IsNullOrEmpty(exp.Remark))
                            {
                                exp.IsChecked = true;
                                if (exp.NeedsQuantity && (!exp.Quantity.HasValue || exp.Quantity == 0))
                                {
                                    exp.Quantity = quantity;
                                }
                            }

                            break;
                        }
                        case ExpenseCellActionType.Entry:
                        {
                            try
                            {
                                // Text that cannot be parsed as a quantity ends up as a null
                                // quantity instead of an exception.
                                exp.Quantity = e.Content.SafeQuantityDecimalNullable();
                            }
                            catch (Exception)
                            {
                                exp.Quantity = null;
                            }

                            break;
                        }
                        case ExpenseCellActionType.Switch:
                        {
                            // Convert.ToBoolean parses "True" or "False" without regard to case
                            // and turns null into false. IsChecked is assigned only when the value
                            // actually differs.
                            if (Convert.ToBoolean(e.Content) != exp.IsChecked)
                            {
                                exp.IsChecked = Convert.ToBoolean(e.Content);
                            }

                            break;
                        }
                    }
                }
            });
        }
    }
}
