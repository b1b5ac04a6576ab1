/*
 * A Xamarin.Forms page lets the user choose one task from a TaskContainerViewModel or, when free
 * tasks are allowed, type a new task name and code, then writes that choice back into the
 * container and pops itself. The constructor builds a three-row grid with a search bar, the task
 * list and an area holding the new-task fields and buttons. SetContainerInEdition must then supply
 * the container, and GetSearchList rebuilds the row view models from it each time the search text
 * changes. Each row's checkbox sends a "SelectionInListChanged" message that the page routes to
 * SelectedTaskChanged, which unchecks rows whose task key differs; PageDestroyedHook removes that
 * subscription. Tasks are compared by catalog id, or by name when ids are missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using Diacritics.Extensions;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Resources;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// The container's tasks carry no selection flag; selection lives on the TaskInListViewModel
    /// rows in searchList, and SaveButton_Clicked turns it back into an index or a new-task
    /// request.
    /// </summary>
    public class TaskSelectionObvaDex : ContentPageExtended
    {
        /// <summary>
        /// Read once from the manager singleton; only ProjectTaskFreeAllowed is used, and it
        /// decides whether BuildLayout creates the new-task controls at all.
        /// </summary>
        private readonly WorkTimeByDayResponse eventsByDay = ObvaDexManager.Instance().EventsByDay;
        /// <summary>
        /// Snapshot of the manager's layout height; DeviceHeightSafe uses it only when it is
        /// plausible against the device height.
        /// </summary>
        private readonly double layoutFullHeight = ObvaDexManager.Instance().LayoutFullHeight;
        /// <summary>
        /// Null until SetContainerInEdition runs; GetSearchList and SaveButton_Clicked read its
        /// Tasks, so that call must come before the search text changes or a button is pressed.
        /// </summary>
        private TaskContainerViewModel taskContainerInEdition;
        /// <summary>
        /// Lets the iOS list refresh in OnAppearing run on the first appearance only.
        /// </summary>
        private bool firstAppearing = true;
        private PageBase pageBase;
        private readonly DataContentPageElement contentElement;
        /// <summary>
        /// Static so the nested ListCell can read the list style in BuildCellView; every new page
        /// overwrites both styles.
        /// </summary>
        private static DesignStylePage currentDesignStyleList;
        private static DesignStylePage currentDesignStyleApp;
        private Grid generalGridLayout;
        private EntryViewDefault searchEntry;
        private Entry newTaskCodeEntry;
        private Entry newTaskNameEntry;
        private CheckBox newTaskCheckBox;
        private LabelViewDefault noItemInListLabel;
        private ListViewDefault listView;
        /// <summary>
        /// The rows shown in the list; GetSearchList replaces it with a new sorted list on each
        /// rebuild, so do not keep references to an older instance.
        /// </summary>
        private IList<TaskInListViewModel> searchList;
        /// <summary>
        /// Stays -1 until BuildLayout computes the list row height; OnAppearing reuses it on iOS.
        /// </summary>
        private double listViewInitialHeight = -1d;

        public TaskSelectionObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation)
            : base(pageAnimation, contentElement, contentElement?.DesignStylePageSafe())
        {
            this.contentElement = contentElement;
            IsModal = isModal;

            UiHelper.RefreshNavigationAndStatusBar(this.contentElement);

            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            // Both styles must be set before BuildLayout runs on the next lines, because it and
            // every ListCell read them.
            currentDesignStyleList = this.contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.Background.BackgroundColor);

            // PreparePanel wraps the ScrollView that BuildLayout returns.
            Content = pageBase.PreparePanel(BuildLayout(), false);

            pageBase.OnAppearing();

            // Receives every InternalEvent sent under this name, from any ListCell. A parameter
            // that is not a TaskInListViewModel arrives as null, and SelectedTaskChanged treats
            // null as "clear all selections".
            MessagingCenter.Subscribe<InternalEvent>(this, "SelectionInListChanged", (eventMessage) =>
            {
                var changedItem = eventMessage.Parameter as TaskInListViewModel;
                SelectedTaskChanged(changedItem);
            });
        }

        /// <summary>
        /// Returns the manager's layout height only when it lies strictly between 50% and 150% of
        /// the device height, otherwise the device height. Example: device 800 and layout 700 gives
        /// 700; layout 1300 exceeds 1200 and gives 800.
        /// </summary>
        private float DeviceHeightSafe()
        {
            var deviceHeight = UiHelper.DeviceHeight;

            // Prüfungsfunktion der Displayhöhe
            if (layoutFullHeight > deviceHeight * 0.5 && layoutFullHeight < deviceHeight * 1.5)
            {
                return (float)layoutFullHeight;
            }

            return deviceHeight;
        }

        /// <summary>
        /// Builds one row per task and checks the row whose position equals SelectedTask, so
        /// SelectedTask 2 checks the third task and -1 checks none. RefreshSearchList then rebuilds
        /// the rows again on the main thread, filtered by the current search text and sorted by
        /// name.
        /// </summary>
        public void SetContainerInEdition(TaskContainerViewModel taskContainerInEdition)
        {
            this.taskContainerInEdition = taskContainerInEdition;

            searchList = new List<TaskInListViewModel>();

            var index = 0;
            foreach (var task in this.taskContainerInEdition.Tasks)
            {
                var searchListItem = new TaskInListViewModel
                {
                    ProjectTask = task,
                    IsSelected = (this.taskContainerInEdition.SelectedTask == index)
                };

                searchList.Add(searchListItem);

                index++;
            }

            RefreshSearchList();
        }

        /// <summary>
        /// A null argument unchecks every row. A checked row unchecks every row with a different
        /// key and the new-task checkbox. An unchecked row changes nothing, so unchecking the only
        /// checked row simply leaves nothing selected.
        /// </summary>
        private void SelectedTaskChanged(TaskInListViewModel selectedTask)
        {
            if (selectedTask == null)
            {
                // Aufgaben Selektion entfernen
                foreach (var task in searchList)
                {
                    task.IsSelected = false;
                }
            }
            else
            {
                if (selectedTask.IsSelected)
                {
                    // Aufgaben Selektion entfernen, aber nicht die übergebene Aufgabe
                    foreach (var task in searchList)
                    {
                        // If either side has a catalog id, the ids are compared, and an id never
                        // equals a missing id; only when both lack ids are the names compared.
                        // Rows with the same key as the passed row stay checked.
                        if ((task.ProjectTask.ProjectTaskCatalogId.HasValue || selectedTask.ProjectTask.ProjectTaskCatalogId.HasValue)
                            ? (task.ProjectTask.ProjectTaskCatalogId != selectedTask.ProjectTask.ProjectTaskCatalogId)
                            : (task.ProjectTask.ProjectTaskName != selectedTask.ProjectTask.ProjectTaskName))
                        {
                            task.IsSelected = false;
                        }
                    }

                    // "Neue Aufgabe erstellen" Selektion entfernen
                    if (newTaskCheckBox != null)
                    {
                        // Unchecking fires the new-task CheckedChanged handler, which hides the
                        // name and code fields and gives their height back to the list.
                        newTaskCheckBox.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// On iOS only, and only on the first appearance, this reassigns the list source and
        /// restores the list row height 50 ms later.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (firstAppearing)
            {
                firstAppearing = false;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // ContinueWith does not run on the UI thread, so the view changes are posted
                    // back to the main thread.
                    Task.Delay(50).ContinueWith((task) => Device.BeginInvokeOnMainThread(() =>
                    {
                        // Setting null first makes the list read the source again even though it
                        // is the same instance.
                        listView.ItemsSource = null;
                        listView.ItemsSource = searchList;

                        // Originale Höhe wieder herstellen
                        generalGridLayout.RowDefinitions[1].Height = listViewInitialHeight;
                    }));
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Each page subscribes once in its constructor; unsubscribing here stops a destroyed page
        /// from handling row messages.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();

            MessagingCenter.Unsubscribe<InternalEvent>(this, "SelectionInListChanged");
        }

        /// <summary>
        /// Builds the root grid: row 0 holds the search bar at a fixed 44 units (40 plus two
        /// margins of 2), row 1 holds the list and the empty-result label, and row 2 holds the
        /// new-task area and buttons. Row 1 gets its height from the screen height minus the other
        /// parts.
        /// </summary>
        private View BuildLayout()
        {
            listView = new ListViewDefault(currentDesignStyleList)
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            double searchHeight = 40;
            double searchEntryMargin = 2;
            // The row height adds the style's top and bottom item padding, so a row height of 40
            // with padding 5 and 5 becomes 50; GetSearchList reuses RowHeight to size the list.
            listView.RowHeight = (int)System.Math.Round(currentDesignStyleList.List.RowHeightPlatform + currentDesignStyleList.List.ItemPaddingPlatform.Top + currentDesignStyleList.List.ItemPaddingPlatform.Bottom);
            listView.ItemTemplate = new DataTemplate(typeof(ListCell));
            // Native row selection is cleared right away, because selection is kept through the
            // row checkboxes instead.
            listView.ItemSelected += ListViewItemSelected;

            generalGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor),
                IsClippedToBounds = true,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)},
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength (searchHeight + 2 * searchEntryMargin, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Absolute) }, //  (dynamisch berechnet wird)
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) } //  ((wird unten platziert) (dynamisch berechnet wird)
                }
            };

            // One 44-unit row: a 40-unit icon column, the search entry filling the rest, and an
            // Auto column at the end.
            var searchGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsClippedToBounds = true,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (searchHeight, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength (searchHeight, GridUnitType.Auto)},
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(searchHeight + 2 * searchEntryMargin, GridUnitType.Absolute)},
                }
            };

            // The icon is 30 by 30, which is the search height minus 10, and sits centered in the
            // first column.
            searchGridLayout.Children.Add(new Image
                {
                    HeightRequest = searchHeight - 10,
                    WidthRequest = searchHeight - 10,
                    Margin = 0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(11)
                },
                0, 1, 0, 1);

            searchEntry = new EntryViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, searchEntryMargin, 0, searchEntryMargin)
            };

            searchEntry.Entry.Placeholder = SpecificResourcesAccessor.GetString("search");
            searchEntry.Entry.Keyboard = Keyboard.Plain;
            searchEntry.Entry.BackgroundColor = Color.White;

            // The new text is lowercased and stripped of diacritics, and GetSearchList treats each
            // task's SearchText the same way, so typing "Müll" becomes "mull" and matches
            // "MULLER".
            searchEntry.Entry.TextChanged += (sender, args) =>
            {
                var search = args.NewTextValue.ToLower().RemoveDiacritics();
                GetSearchList(search);
            };

            searchGridLayout.Children.Add(searchEntry, 1, 2, 0, 1);

            // Mobile Device Höhenkalkulation
            var deviceHeightDelta = ObvaDexManager.Instance().LayoutFullHeightDelta;

            // Four rows: 35 units for the new-task checkbox, two rows for name and code that stay
            // at 0 until the checkbox is checked and then grow to 40 each, and 65 units for the
            // buttons. The grid is therefore 100 or 180 units tall plus padding.
            var taskInfoGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5),
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = new Color(0.9, 0.9, 0.9),
                IsClippedToBounds = true,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto)},
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto)},
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength (35, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength (0, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength (0, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength (65, GridUnitType.Absolute) }
                }
            };

            // Without this flag newTaskCheckBox, newTaskNameEntry and newTaskCodeEntry stay null;
            // SelectedTaskChanged and SaveButton_Clicked check newTaskCheckBox before using any of
            // them.
            if (eventsByDay.ProjectTaskFreeAllowed)
            {
                var checkBoxLayout = new StackLayoutDefault
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };

                // Checkbox
                newTaskCheckBox = new CheckBox
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Color = ObvaDexManager.BrandColor
                };

                checkBoxLayout.Children.Add(newTaskCheckBox);

                var newTaskLabel = new LabelViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                };

                newTaskLabel.Label.FontSize = 14;
                newTaskLabel.Label.Text = SpecificResourcesAccessor.GetString("TaskNewLabel");

                checkBoxLayout.Children.Add(newTaskLabel);

                // Task Name
                var newTaskNameLabel = new LabelViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };

                newTaskNameLabel.Label.FontSize = 14;
                newTaskNameLabel.Label.Text = SpecificResourcesAccessor.GetString("TaskNewName");
                newTaskNameLabel.Label.VerticalTextAlignment = TextAlignment.Start;

                taskInfoGrid.Children.Add(newTaskNameLabel, 0, 1);

                newTaskNameEntry = new Entry
                {
                    FontSize = 14,
                    Margin = 1,
                    IsVisible = false
                };

                taskInfoGrid.Children.Add(newTaskNameEntry, 1, 1);

                // Task Code
                var newTaskCodeLabel = new LabelViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };

                newTaskCodeLabel.Label.FontSize = 14;
                newTaskCodeLabel.Label.Text = SpecificResourcesAccessor.GetString("TaskNewCode");
                newTaskCodeLabel.Label.VerticalTextAlignment = TextAlignment.Start;

                taskInfoGrid.Children.Add(newTaskCodeLabel, 0, 2);

                newTaskCodeEntry = new Entry
                {
                    FontSize = 14,
                    Margin = 1,
                    IsVisible = false
                };

                taskInfoGrid.Children.Add(newTaskCodeEntry, 1, 2);

                // Statuswechsel
                newTaskCheckBox.CheckedChanged += (sender, e) =>
                {
                    newTaskCodeLabel.IsVisible = e.Value;
                    newTaskNameLabel.IsVisible = e.Value;
                    newTaskCodeEntry.IsVisible = e.Value;
                    newTaskNameEntry.IsVisible = e.Value;

                    if (e.Value)
                    {
                        // Displayhöhe berechnen, abzüglich feststehende Höhen
                        generalGridLayout.RowDefinitions[1].Height = DeviceHeightSafe() - (searchHeight + 2 * searchEntryMargin) - 35 - 40 - 40 - 65 + deviceHeightDelta;

                        // CheckBox selektiert
                        taskInfoGrid.RowDefinitions[1].Height = 40;
                        taskInfoGrid.RowDefinitions[2].Height = 40;

                        // Choosing a new task unchecks every list row, so the two kinds of choice
                        // are not both active.
                        SelectedTaskChanged(null);
                    }
                    else
                    {
                        // Displayhöhe berechnen, abzüglich feststehende Höhen
                        generalGridLayout.RowDefinitions[1].Height = DeviceHeightSafe() - (searchHeight + 2 * searchEntryMargin) - 35 - 65 + deviceHeightDelta;

                        // CheckBox NICHT selektiert
                        taskInfoGrid.RowDefinitions[1].Height = 0;
                        taskInfoGrid.RowDefinitions[2].Height = 0;
                    }
                };

                // Spans all three columns of row 0.
                taskInfoGrid.Children.Add(checkBoxLayout, 0, 3, 0, 1);
            }

            // Button Speichern und Abbrechen 
            var buttonLayout = new StackLayoutDefault
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                Margin = 3
            };

            var saveButton = new ButtonViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 5),
                Button =
                {
                    Text = GlobalResources.Ok,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                }
            };

            saveButton.Button.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor);
            saveButton.Button.Padding = 5;
            saveButton.Button.Clicked += SaveButton_Clicked;

            var cancelButton = new ButtonViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 5),
                Button =
                {
                    Text = GlobalResources.Cancel,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                }
            };

            cancelButton.Button.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor);
            cancelButton.Button.Padding = 5;
            cancelButton.Button.Clicked += CancelButton_Clicked;

            // Cancel is added first, so it appears to the left of Ok.
            buttonLayout.Children.Add(cancelButton);
            buttonLayout.Children.Add(saveButton);
            // The buttons span all three columns of the 65-unit last row.
            taskInfoGrid.Children.Add(buttonLayout, 0, 3, 3, 4);

            // No item found Label
            noItemInListLabel = new LabelViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsVisible = false
            };

            noItemInListLabel.Label.FontSize = 18;
            noItemInListLabel.Label.Text = SpecificResourcesAccessor.GetString("SearchNoItemFound");
            noItemInListLabel.Label.TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);

            generalGridLayout.Children.Add(searchGridLayout, 0, 0);
            generalGridLayout.Children.Add(listView, 0, 1);
            generalGridLayout.Children.Add(noItemInListLabel, 0, 1);
            generalGridLayout.Children.Add(taskInfoGrid, 0, 2);

            // An empty list gives the ListView a non-null source before SetContainerInEdition
            // supplies rows.
            searchList = new List<TaskInListViewModel>();

            // Displayhöhe berechnen, abzüglich feststehende Höhen
            listViewInitialHeight = DeviceHeightSafe() - (searchHeight + 2 * searchEntryMargin) - 35 - 65 + deviceHeightDelta;

            generalGridLayout.RowDefinitions[1].Height = listViewInitialHeight;

            listView.ItemsSource = searchList;

            // The ScrollView keeps the page reachable if the computed heights are larger than the
            // screen.
            return new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = generalGridLayout
            };
        }

        /// <summary>
        /// Null text becomes an empty string, which GetSearchList treats as matching every task.
        /// </summary>
        private void RefreshSearchList()
        {
            var search = (searchEntry.Entry.Text ?? string.Empty).ToLower().RemoveDiacritics();
            GetSearchList(search);
        }

        /// <summary>
        /// Posts the rebuild to the main thread. It keeps the first checked row, rebuilds rows from
        /// all container tasks matching the search, checks the row whose key matches, sorts by
        /// name, rebinds, scrolls to the top and sizes the list. A selection survives only while
        /// its task still matches the search, because the remembered row comes from the filtered
        /// list.
        /// </summary>
        private void GetSearchList(string searchText)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (searchList != null)
                {
                    try
                    {
                        listView.IsRefreshing = true;

                        // Only the first checked row is remembered; any further checked rows are
                        // unchecked by the rebuild.
                        var currentSelected = searchList.Where(sl => sl.IsSelected).FirstOrDefault();

                        searchList.Clear();

                        foreach (var task in taskContainerInEdition.Tasks)
                        {
                            // Matching is a substring test on the normalized SearchText; a task
                            // with a null SearchText appears only when the search is empty.
                            if (string.IsNullOrEmpty(searchText) || ((task.SearchText != null) && task.SearchText.ToLower().RemoveDiacritics().Contains(searchText)))
                            {
                                // Unlike SelectedTaskChanged, this requires both sides to have a
                                // catalog id, or both to lack one, before comparing ids or names.
                                var isSelected = (currentSelected != null) && (
                                    ((currentSelected.ProjectTask.ProjectTaskCatalogId.HasValue && task.ProjectTaskCatalogId.HasValue) && (currentSelected.ProjectTask.ProjectTaskCatalogId.Value == task.ProjectTaskCatalogId.Value))
                                    ||
                                    ((!currentSelected.ProjectTask.ProjectTaskCatalogId.HasValue && !task.ProjectTaskCatalogId.HasValue) && (currentSelected.ProjectTask.ProjectTaskName == task.ProjectTaskName)));

                                var searchListItem = new TaskInListViewModel
                                {
                                    ProjectTask = task,
                                    IsSelected = isSelected
                                };

                                searchList.Add(searchListItem);
                            }
                        }

                        // OrderBy creates a new list, so searchList is a different object after
                        // every rebuild.
                        searchList = searchList.OrderBy(x => x.ProjectTask.ProjectTaskName).ToList();

                        // Setting null first makes the list redraw even when the row count is
                        // unchanged.
                        listView.ItemsSource = null;
                        listView.ItemsSource = searchList;

                        if (searchList.Count > 0)
                        {
                            listView.ScrollTo(searchList[0], ScrollToPosition.Start, false);
                            noItemInListLabel.IsVisible = false;
                        }
                        else
                        {
                            noItemInListLabel.IsVisible = true;
                        }

                        // List resizing
                        listView.HeightRequest = (searchList.Count * (listView.RowHeight + ObvaDexManager.ListSeperatorHeight));
                    }
                    finally
                    {
                        listView.IsRefreshing = false;
                    }
                }
            });
        }

        /// <summary>
        /// After the double-tap guard, a checked new-task box requires a name, while the code may
        /// stay empty; otherwise a checked row is required. On a validation error it shows an alert
        /// and stays on the page. Otherwise it writes the chosen index or the new-task fields into
        /// the container and pops the page.
        /// </summary>
        private void SaveButton_Clicked(object sender, EventArgs e)
        {
            if (!DoubleTapChecker.CheckDoubleTap())
            {
                return;
            }

            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                var fieldValidationMessage = string.Empty;

                TaskInListViewModel currentSelected = null;

                if ((newTaskCheckBox != null) && (newTaskCheckBox.IsChecked))
                {
                    if (string.IsNullOrEmpty(newTaskNameEntry.Text))
                    {
                        fieldValidationMessage = SpecificResourcesAccessor.GetString("TaskNewValidationNameMissing");
                    }
                }
                else
                {
                    // Taken from the filtered rows, so a task hidden by the current search cannot
                    // be the one saved.
                    currentSelected = searchList.Where((i) => i.IsSelected).FirstOrDefault();

                    if (currentSelected == null)
                    {
                        fieldValidationMessage = SpecificResourcesAccessor.GetString("TaskNewSelectionMissing");
                    }
                }

                if (!string.IsNullOrEmpty(fieldValidationMessage))
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, fieldValidationMessage, GlobalResources.Ok);
                    return;
                }

                if (currentSelected != null)
                {
                    ProjectTaskContainer currentSelectedTask = null;

                    if ((currentSelected.ProjectTask != null) && currentSelected.ProjectTask.ProjectTaskCatalogId.HasValue)
                    {
                        // Looks up the first container task with the same catalog id, since the
                        // index must point into the container's own Tasks list.
                        currentSelectedTask = taskContainerInEdition.Tasks.Where((t) => t.ProjectTaskCatalogId.HasValue && (t.ProjectTaskCatalogId.Value == currentSelected.ProjectTask.ProjectTaskCatalogId.Value)).FirstOrDefault();
                    }
                    else
                    {
                        // Tasks without an id are matched by name; the first task with that name
                        // wins.
                        currentSelectedTask = taskContainerInEdition.Tasks.Where((t) => (!t.ProjectTaskCatalogId.HasValue) && (t.ProjectTaskName == currentSelected.ProjectTask.ProjectTaskName)).FirstOrDefault();
                    }

                    // IndexOf returns -1 when no task matched.
                    taskContainerInEdition.SelectedTask = taskContainerInEdition.Tasks.IndexOf(currentSelectedTask);
                }
                else
                {
                    taskContainerInEdition.NewTaskName = newTaskNameEntry.Text;
                    taskContainerInEdition.NewTaskCode = newTaskCodeEntry.Text;
                    // The flag is inverted rather than set to true, so each saved new task changes
                    // its value no matter what it held before.
                    taskContainerInEdition.SaveNewTaskRequest = !taskContainerInEdition.SaveNewTaskRequest;
                }

                await NavigationState.NavigationPage.Navigation.PopAsync(false);
            });
        }

        /// <summary>
        /// Pops the page without touching the container, so any selection made on this page is
        /// dropped.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            if (!DoubleTapChecker.CheckDoubleTap())
            {
                return;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.Navigation.PopAsync(false);
            });
        }

        /// <summary>
        /// Clearing SelectedItem removes the native highlight and keeps row taps from selecting.
        /// </summary>
        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            listView.SelectedItem = null;
        }

        /// <summary>
        /// The row template: the task name on the left and a checkbox bound to IsSelected on the
        /// right, drawn with the page's static list style. The checkbox reports changes to the page
        /// through the messaging center instead of holding a page reference.
        /// </summary>
        private class ListCell : ViewCell
        {
            private LabelExtendedViewDefault title;
            private CheckBox selectionCheckBox;

            public ListCell()
            {
                View = BuildCellView();
            }

            /// <summary>
            /// CheckedChanged fires both for user taps and for changes that arrive through the
            /// IsSelected binding. A cell without a TaskInListViewModel context sends nothing.
            /// </summary>
            private void SelectionCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
            {
                var changedItem = BindingContext as TaskInListViewModel;

                if (changedItem != null)
                {
                    MessagingCenter.Send(new InternalEvent { Parameter = changedItem }, "SelectionInListChanged");
                }
            }

            private View BuildCellView()
            {
                var currentDesignStyle = currentDesignStyleList;

                // A 2-unit frame when the style asks for item borders.
                var listBorderThickness = currentDesignStyleList.List.ItemHasBorder ? 2 : 0;

                title = new LabelExtendedViewDefault(currentDesignStyle.List.ItemTitleLineCount, currentDesignStyle)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White,
                    IsClippedToBounds = true,
                    Padding = currentDesignStyle.List.ItemPaddingPlatform,
                    Label =
                    {
                        FontSize = 15.0,
                        TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.List.ItemTitleTextColor),
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    }
                };

                // The binding path reaches into the row's ProjectTask, so the title shows the task
                // name.
                title.Label.SetBinding(Label.TextProperty, "ProjectTask.ProjectTaskName");

                // Tapping the title only shows the task description, and only when one exists; it
                // does not change the selection.
                var tabGestureRecognizer = new TapGestureRecognizer();

                tabGestureRecognizer.Tapped += (s, e) =>
                {
                    if (!DoubleTapChecker.CheckDoubleTap())
                    {
                        return;
                    }

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var item = BindingContext as TaskInListViewModel;

                        if (item != null)
                        {
                            if (!string.IsNullOrEmpty(item.ProjectTask.ProjectTaskDescription))
                            {
                                await NavigationState.NavigationPage.DisplayAlert(item.ProjectTask.ProjectTaskName, item.ProjectTask.ProjectTaskDescription, GlobalResources.Ok);
                            }
                        }
                    });
                };

                title.Label.GestureRecognizers.Add(tabGestureRecognizer);

                // The title column takes the remaining width and the Auto column fits the
                // checkbox.
                var layout = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.List.BackgroundColor),
                    IsClippedToBounds = true,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (4, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (4, GridUnitType.Auto)},
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength (3, GridUnitType.Star) }
                    }
                };

                layout.Children.Add(title, 0, 0);

                selectionCheckBox = new CheckBox
                {
                    Margin = new Thickness(5, 5, 20, 5),
                    Color = ObvaDexManager.BrandColor,
                };

                selectionCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
                selectionCheckBox.CheckedChanged += SelectionCheckBox_CheckedChanged;

                layout.Children.Add(selectionCheckBox, 1, 0);

                var listCell = new ContentView
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.BackgroundColor),
                    Padding = new Thickness(0)
                };

                // With borders on, an outer view in the border color with 2-unit padding surrounds
                // the row and shows as its frame.
                if (currentDesignStyleList.List.ItemHasBorder)
                {
                    var innerInnerContent = new ContentView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.ItemBorderColor),
                        Padding = listBorderThickness,
                        Content = layout
                    };

                    listCell.Content = innerInnerContent;
                }
                else
                {
                    listCell.Content = layout;
                }

                return listCell;
            }
        }
    }
}
