/*
 * Shows and edits one entry of a TaskContainerViewModel as a single five-column row: a remove
 * icon, a time picker, a task label that opens a popup picker, an icon that opens a task editing
 * page, and an icon bound to CanAdd. Binding a view model creates a fresh item list, fills it from
 * the view model's Tasks, and subscribes to list and property changes so items and selection stay
 * in sync. Picking in the popup and changing SelectedTask in the view model both end in
 * TaskSelectionChanged. That method sets the label text and writes the index back only when it
 * differs. The static CurrentDesign must be assigned before any cell is built, because the
 * constructor copies it and later reads colors from the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Text;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;

using MobileApp.Specific.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Common.Enums;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Container;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;

using WelvaVan.DataObjects.Business.Containers;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
	public class TaskListCell : ViewCell
	{
		/// <summary>
		/// Fixed height requested for the task label in the middle column.
		/// </summary>
		public const int TaskPickerEditorHeight = 58;

		/// <summary>
		/// Copy of the static CurrentDesign taken when the cell is built, so reassigning the static
		/// later leaves this cell's colors unchanged.
		/// </summary>
		private DesignStylePage currentDesign;
        private PickerList tasksPickerList;
        private LabelExtendedViewDefault taskPickerEditor;
        private View tasksPickerListView;
        /// <summary>
        /// Last confirmed task item, or null when nothing valid is chosen; reapplied to the picker
        /// each time the popup opens.
        /// </summary>
        private PickerItem selectedTask;
        /// <summary>
        /// Backing list handed to tasksPickerList through DefineSource and refilled in place by
        /// RebuildPickerList. It stays null until a view model is bound, which is why the property
        /// handler checks it.
        /// </summary>
        private IList<PickerItem> pickerItems;

        /// <summary>
        /// Read once by each new cell's constructor; a null value here makes RebuildPickerList fail
        /// when it reads the list colors.
        /// </summary>
        static public DesignStylePage CurrentDesign { get; set; }

        public TaskListCell()
		{
            currentDesign = CurrentDesign;

            View = BuildCellView();
		}

        /// <summary>
        /// A new empty list is given to the picker on every bind, so items from a previous view
        /// model are not shown under the new one.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            TaskContainerViewModel viewModel = BindingContext as TaskContainerViewModel;
            if (viewModel != null)
            {
                pickerItems = new List<PickerItem>();
                tasksPickerList.DefineSource(pickerItems);

                RebuildPickerList();

                // Removing the handler before adding it keeps one subscription when the same view
                // model is bound again.
                viewModel.Tasks.CollectionChanged -= Tasks_CollectionChanged;
                viewModel.Tasks.CollectionChanged += Tasks_CollectionChanged;

                viewModel.PropertyChanged -= TaskContainerViewModel_PropertyChanged;
                viewModel.PropertyChanged += TaskContainerViewModel_PropertyChanged;
            }

            base.OnBindingContextChanged();
        }
        /// <summary>
        /// Reacts only to SelectedTask. An index outside the item range, such as -1, selects null
        /// so the label falls back to the placeholder. The later write-back in TaskSelectionChanged
        /// finds the same index and does not raise the event again.
        /// </summary>
        private void TaskContainerViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TaskContainerViewModel viewModel = BindingContext as TaskContainerViewModel;
            if (viewModel != null)
            {
                if (e.PropertyName == nameof(TaskContainerViewModel.SelectedTask))
                {
                    if (pickerItems != null)
                    {
                        PickerItem item = null;
                        if (viewModel.SelectedTask >= 0 && viewModel.SelectedTask < pickerItems.Count)
                        {
                            item = pickerItems[viewModel.SelectedTask];
                        }
                        tasksPickerList.SelectItem(item);
                        TaskSelectionChanged();
                    }
                }
            }
        }

        private void Tasks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RebuildPickerList();
        }

        /// <summary>
        /// Rebuilds the items from Tasks and then reapplies the view model's selected index, since
        /// the old item objects are gone after Clear.
        /// </summary>
        private void RebuildPickerList()
        {
            TaskContainerViewModel viewModel = BindingContext as TaskContainerViewModel;
            if (viewModel != null)
            {
                Color bgColor = DesignStyleHelper.ConvertFromHex(currentDesign.List.BackgroundColor);
                Color key1Color = DesignStyleHelper.ConvertFromHex(currentDesign.List.ItemTitleTextColor);
                Color value1Color = DesignStyleHelper.ConvertFromHex(currentDesign.List.ItemTitleTextColor);
                Color value2Color = DesignStyleHelper.ConvertFromHex(currentDesign.List.BackgroundColor);

                int index = 0;
                // Clearing and refilling keeps the same list instance that DefineSource received.
                pickerItems.Clear();
                foreach (ProjectTaskContainer task in viewModel.Tasks)
                {
                    // The item id falls back from ProjectTaskId to ProjectTaskCatalogId to 0. For
                    // example, a task with no ProjectTaskId and catalog id 12 gets id 12, and a
                    // task with neither gets 0. The running index records the item's position in
                    // Tasks.
                    pickerItems.Add(new PickerItem(task.ProjectTaskId.HasValue ?
                        task.ProjectTaskId.Value : task.ProjectTaskCatalogId.HasValue ?
                        task.ProjectTaskCatalogId.Value : 0,
                        task.ProjectTaskName, null, index++, bgColor, key1Color, value1Color, value2Color)
                    );
                }

                // If tasks were removed and SelectedTask now points past the end, for example
                // index 3 with two items, nothing is selected. TaskSelectionChanged then writes -1
                // back.
                PickerItem item = null;
                if (viewModel.SelectedTask >= 0 && viewModel.SelectedTask < pickerItems.Count)
                {
                    item = pickerItems[viewModel.SelectedTask];
                }
                tasksPickerList.SelectItem(item);
                TaskSelectionChanged();
            }
        }

        /// <summary>
        /// Column layout: 0 holds the remove icon, 1 the auto-width time picker, and 2 the task
        /// label, which takes the remaining width. Columns 3 and 4 hold the edit-page icon and the
        /// CanAdd icon, each fixed at 40.
        /// </summary>
        private View BuildCellView()
        {
            Grid mainView = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            Image trashImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(0)
            };
            // This icon is shown only while the view model allows adding.
            trashImage.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(TaskContainerViewModel.CanAdd)));

            TapGestureRecognizer trashTapGesture = new TapGestureRecognizer();
            trashImage.GestureRecognizers.Add(trashTapGesture);
            // Flipping the flag, rather than setting it to true, makes every tap change
            // NewTaskRequest and so raise a change the view model can react to.
            trashTapGesture.Tapped += (s, e) =>
            {
                TaskContainerViewModel viewModel = BindingContext as TaskContainerViewModel;
                viewModel.NewTaskRequest = !viewModel.NewTaskRequest;
            };

            mainView.Children.Add(trashImage,
                4, 0
            );

            Thickness defaultTimeMargin = UiHelper.DeviceOnPlatform<Thickness>(new Thickness(5), new Thickness(0), new Thickness(0));

            TimePicker timePicker = new TimePickerExtended
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Time = new TimeSpan(),
                Format = "HH:mm",
                Margin = defaultTimeMargin
            };
            timePicker.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(TaskContainerViewModel.CanEdit)));
            // TwoWay, so a time chosen in the picker is written back to the view model's Time.
            timePicker.SetBinding(TimePicker.TimeProperty, new Binding(nameof(TaskContainerViewModel.Time), BindingMode.TwoWay));

            mainView.Children.Add(timePicker,
                1, 0
            );

            tasksPickerList = new PickerList(currentDesign, true, true, true, 70);
            taskPickerEditor = new LabelExtendedViewDefault(3, currentDesign)
            {
                HeightRequest = TaskPickerEditorHeight,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(3, 0),
                Label =
                {
                    FontSize = 14,
                    Text = SpecificResourcesAccessor.GetString("ProjectTaskSelector"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };
            UiHelper.ApplyFontFamily(taskPickerEditor.Label, "muli_semibold.ttf");
            // Editing is disabled here, and on the time picker, whenever CanEdit is false.
            taskPickerEditor.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(TaskContainerViewModel.CanEdit)));
            taskPickerEditor.GestureRecognizers.Add(TasksPickerOpen());

            // The picker view is built once and reused as the content of every popup this cell
            // opens.
            tasksPickerListView = tasksPickerList.BuildView();
            // OK and Cancel both close the popup; only OK pushes the picked item into the label
            // and view model.
            tasksPickerList.OkClicked += TasksPickerListOkClicked;
            tasksPickerList.CancelClicked += TasksPickerListCancelClicked;

            mainView.Children.Add(taskPickerEditor,
                2, 0
            );

            Image rightImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                Margin = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(10)
            };
            rightImage.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(TaskContainerViewModel.CanEdit)));
            TapGestureRecognizer rightImageTapGesture = new TapGestureRecognizer();
            rightImageTapGesture.Tapped += (sender, e) =>
            {
                // Taps rejected by DoubleTapChecker are dropped, so rapid taps do not push the
                // page twice.
                if (!DoubleTapChecker.CheckDoubleTap()) return;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    TaskSelectionObvaDex taskSelection = new TaskSelectionObvaDex(EventDetailObvaDex.ContentElement, false, PageAnimationType.Default);
                    // The page receives this cell's bound view model, so edits made there apply to
                    // this entry.
                    taskSelection.SetContainerInEdition(BindingContext as TaskContainerViewModel);
                    taskSelection.Title = UiHelper.FormatBarTitle(SpecificResourcesAccessor.GetString("SelectOrEditTask"), DayDetailObvaDex.CurrentDesignStyleApp);
                    await NavigationState.NavigationPage.Navigation.PushAsync(taskSelection, false);
                });
            };
            rightImage.GestureRecognizers.Add(rightImageTapGesture);

            mainView.Children.Add(rightImage,
                3, 0
            );

            Image leftImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(1)
            };
            leftImage.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(TaskContainerViewModel.CanDelete)));
            TapGestureRecognizer leftImageTapGesture = new TapGestureRecognizer();
            leftImage.GestureRecognizers.Add(leftImageTapGesture);
            // If no task is selected (SelectedTask is -1), removal is requested at once. Otherwise
            // the user must confirm with Yes first. The request is signalled by flipping
            // RemoveTaskRequest, like the add icon.
            leftImageTapGesture.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    TaskContainerViewModel viewModel = BindingContext as TaskContainerViewModel;
                    bool response = viewModel.SelectedTask == (-1);
                    if (!response)
                    {
                        response = await NavigationState.NavigationPage.DisplayAlert(MobileApp.Resources.GlobalResources.ActionConfirm, SpecificResourcesAccessor.GetString("RemoveTaskConfirm"), MobileApp.Resources.GlobalResources.Yes, MobileApp.Resources.GlobalResources.No);
                    }
                    if (response)
                    {
                        viewModel.RemoveTaskRequest = !viewModel.RemoveTaskRequest;
                    }
                });
            };

            mainView.Children.Add(leftImage,
                0, 0
            );

            return mainView;
        }

        /// <summary>
        /// The popup is closed asynchronously on the main thread. TaskSelectionChanged runs right
        /// away without waiting for the close to finish.
        /// </summary>
        private void TasksPickerListOkClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The flag is cleared before the pop is awaited, the reverse of the order used
                // when opening.
                EventDetailObvaDex.PopupDisplayedInCell = false;
                await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
            });

            TaskSelectionChanged();
        }

        /// <summary>
        /// The label and view model stay untouched. Whatever was picked before cancelling is
        /// discarded on the next open, which reselects selectedTask.
        /// </summary>
        private void TasksPickerListCancelClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                EventDetailObvaDex.PopupDisplayedInCell = false;
                await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
            });
        }

        /// <summary>
        /// Builds the single-tap recognizer for the task label. Each tap shows the shared picker
        /// view inside a new popup page.
        /// </summary>
        private TapGestureRecognizer TasksPickerOpen()
        {
            return new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(
                    async () =>
                    {
                        if (!DoubleTapChecker.CheckDoubleTap()) return;

                        // Resets the picker to the last confirmed task so choices left over from a
                        // cancelled popup do not reappear.
                        tasksPickerList.SelectItem(selectedTask);

                        Rg.Plugins.Popup.Pages.PopupPage modal = new Rg.Plugins.Popup.Pages.PopupPage
                        {
                            IsAnimationEnabled = false,
                            HasSystemPadding = true,
                        };
                        modal.Content = tasksPickerListView;

                        // Marked before the push so the flag is already set while the popup is on
                        // screen.
                        EventDetailObvaDex.PopupDisplayedInCell = true;
                        await NavigationState.NavigationPage.Navigation.PushPopupAsync(modal, false);
                    }
                )
            };
        }

        /// <summary>
        /// Reads the picker's current item. An item with ItemId -1, or no item, counts as no
        /// selection and shows the placeholder text. The item's position in pickerItems becomes
        /// SelectedTask. For example, picking the third item gives index 2; if SelectedTask was 0,
        /// it is set to 2. The property handler then selects pickerItems[2] and calls back here,
        /// finds 2 already stored, and stops.
        /// </summary>
        private void TaskSelectionChanged()
        {
            PickerItem item = tasksPickerList.SelectedItem();
            if (item != null && item.ItemId != -1)
            {
                selectedTask = item;
                taskPickerEditor.Label.Text = item.ItemText;
            }
            else
            {
                selectedTask = null;
                taskPickerEditor.Label.Text = ObvaDexManager.PickerSelector(SpecificResourcesAccessor.GetString("ProjectTaskSelector"));
            }
            TaskContainerViewModel viewModel = BindingContext as TaskContainerViewModel;
            if (viewModel != null)
            {
                int selectedIndex;
                if (selectedTask != null)
                {
                    selectedIndex = pickerItems.IndexOf(selectedTask);
                }
                else
                {
                    selectedIndex = -1;
                }
                // Writing only on a difference is what ends the round trip through
                // TaskContainerViewModel_PropertyChanged.
                if (viewModel.SelectedTask != selectedIndex)
                {
                    viewModel.SelectedTask = selectedIndex;
                }
            }
        }
    }
}
