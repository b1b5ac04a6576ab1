/*
 * Drives a task edit page whose Result, Comment and History panels open and close as chip-like tab
 * items are tapped or the main tab view changes selection. The constructor binds the page to the
 * passed TaskViewModel and to a resolved TaskReadableInfoViewModel, hands both view models the
 * Update method as their UpdateAction, and turns the tab events into Rx observables whose
 * subscriptions toggle each panel's visibility, highlight and visual state. Update and Refresh
 * reload IoT data and history, while MessagingCenter messages reload history or comments for this
 * task's Id. Comment selection, swipe and edit events rebuild the comment collection so rows show
 * or hide their delete action.
 */
using Application.MobileApp.Behaviors;
using Application.MobileApp.DTOs;
using Application.MobileApp.Extensions;
using Application.MobileApp.States;
using MobileApp.TaskViewModels;
using Prism.Ioc;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskFormPage : ContentPage
    {
        /// <summary>
        /// Bound as the page's BindingContext; it supplies the task identifiers, the comment
        /// collection and the load and edit operations used below.
        /// </summary>
        private TaskViewModel editFormViewModel;
        /// <summary>
        /// Resolved from the app container rather than passed in, and fed the task's center,
        /// equipment and route codes by Update when the task code is "IOT".
        /// </summary>
        public TaskReadableInfoViewModel ReadableInfoViewModel { get; set; }

        /// <summary>
        /// When true, a selection change to index 0 resets the Result tab item and hides the Result
        /// panel; the center and right flags play the same role for index 1 with Comment and index
        /// 2 with History.
        /// </summary>
        private bool leftBehaviorActivated;
        private bool centerBehaviorActivated;
        private bool rightBehaviorActivated;

        private CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// Each observable below is cold: every Subscribe call attaches its own handler to the
        /// underlying event, so the three subscriptions to SelectedTabChangedPattern add three
        /// separate SelectionChanged handlers.
        /// </summary>
        private IObservable<EventPattern<EventArgs>> SelectedTabChangedPattern { get; set; }
        private IObservable<EventPattern<EventArgs>> TaskTabSelectedPattern { get; set; }
        private IObservable<EventPattern<EventArgs>> ResultTabSelectedPattern { get; set; }
        private IObservable<EventPattern<EventArgs>> HistoryTabSelectedPattern { get; set; }
        private IObservable<EventPattern<EventArgs>> CommentTabSelectedPattern { get; set; }
        public TaskFormPage(TaskViewModel editFormViewModel)
        {
            this.editFormViewModel = editFormViewModel;
            ReadableInfoViewModel = App.Container.Resolve<TaskReadableInfoViewModel>(); ;

            // The binding context is set before InitializeComponent, so bindings created while the
            // XAML loads resolve against the edit view model.
            BindingContext = editFormViewModel;
            InitializeComponent();
            // Both UpdateAction delegates are assigned before OnInitialized is called, so the
            // delegate is already in place while the view models initialize.
            this.editFormViewModel.UpdateAction = Update;
            this.ReadableInfoViewModel.UpdateAction = Update;

            this.editFormViewModel.OnInitialized();
            ReadableInfoViewModel.OnInitialized();
            // Named controls such as mainTabView and the tab items only exist after
            // InitializeComponent, so these observables must be built after it.
            SelectedTabChangedPattern = Observable
                .FromEventPattern<EventHandler<EventArgs>, EventArgs>(
                    handler => mainTabView.SelectionChanged += handler,
                    handler => mainTabView.SelectionChanged -= handler);
            TaskTabSelectedPattern = Observable
                .FromEventPattern<EventHandler<EventArgs>, EventArgs>(
                    handler => tabItemTask.Tapped += handler,
                    handler => tabItemTask.Tapped -= handler);
            ResultTabSelectedPattern = Observable
                .FromEventPattern<EventHandler<EventArgs>, EventArgs>(
                    handler => tabItemResult.Tapped += handler,
                    handler => tabItemResult.Tapped -= handler);
            CommentTabSelectedPattern = Observable
                .FromEventPattern<EventHandler<EventArgs>, EventArgs>(
                    handler => tabItemComment.Tapped += handler,
                    handler => tabItemComment.Tapped -= handler);
            HistoryTabSelectedPattern = Observable
                .FromEventPattern<EventHandler<EventArgs>, EventArgs>(
                    handler => tabItemHistory.Tapped += handler,
                    handler => tabItemHistory.Tapped -= handler);

            #region handle tab view with left behavior

            // On a change to index 0 with the left flag set, the Result tab item goes back to its
            // "Normal" visual state, loses its highlight and its panel is hidden.
            SelectedTabChangedPattern
                .Where(_ => mainTabView.SelectedIndex == 0)
                .Where(_ => leftBehaviorActivated)
                .Subscribe(pattern =>
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        swipeBehaviorResultOniOs.GetViewByVisualState(tabItemResult, "Normal");
                        tabItemResult.BackgroundColor = Color.Transparent;
                        Result.IsVisible = false;

                    }
                    else
                    {
                        swipeBehaviorResult.GetViewByVisualState(tabItemResult, "Normal");
                        tabItemResult.BackgroundColor = Color.Transparent;
                        Result.IsVisible = false;
                    }
                });
            #endregion

            #region handle tab view with center behavior

            // Same reset for index 1, applied to the Comment tab item and panel when the center
            // flag is set.
            SelectedTabChangedPattern
                .Where(_ => mainTabView.SelectedIndex == 1)
                .Where(_ => centerBehaviorActivated)
                .Subscribe(pattern =>
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        swipeBehaviorComment.GetViewByVisualState(tabItemComment, "Normal");
                        tabItemComment.BackgroundColor = Color.Transparent;
                        Comment.IsVisible = false;
                    }
                    else
                    {
                        swipeBehaviorComment.GetViewByVisualState(tabItemComment, "Normal");
                        tabItemComment.BackgroundColor = Color.Transparent;
                        Comment.IsVisible = false;
                    }
                });

            #endregion

            // Same reset for index 2, applied to the History tab item and panel when the right
            // flag is set.
            SelectedTabChangedPattern
                .Where(_ => mainTabView.SelectedIndex == 2)
                .Where(_ => rightBehaviorActivated)
                .Subscribe(pattern =>
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        swipeBehaviorIoTHistoryOnIos.GetViewByVisualState(tabItemHistory, "Normal");
                        tabItemHistory.BackgroundColor = Color.Transparent;
                        History.IsVisible = false;

                    }
                    else
                    {
                        swipeBehaviorIoTHistory.GetViewByVisualState(tabItemHistory, "Normal");
                        tabItemHistory.BackgroundColor = Color.Transparent;
                        History.IsVisible = false;
                    }
                });

            #region handle task tab selected

            // Tapping the task tab closes whichever side panel matches the current index: index 0
            // does nothing, index 1 closes Comment, and any other index closes History. For
            // example, with SelectedIndex 2 and the right flag false, History is hidden and its
            // background cleared without a visual-state change.
            TaskTabSelectedPattern.Subscribe(pattern =>
            {
                if (mainTabView.SelectedIndex == 0) return;
                else if (mainTabView.SelectedIndex == 1)
                {
                    if (centerBehaviorActivated)
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            swipeBehaviorComment.GetViewByVisualState(tabItemComment, "Normal");
                            tabItemComment.BackgroundColor = Color.Transparent;
                            Comment.IsVisible = false;
                        }
                        else
                        {
                            swipeBehaviorComment.GetViewByVisualState(tabItemComment, "Normal");
                            tabItemComment.BackgroundColor = Color.Transparent;
                            Comment.IsVisible = false;
                        }
                    }
                    else
                    {
                        Comment.IsVisible = false;
                        tabItemComment.BackgroundColor = Color.Transparent;
                    }
                }
                else
                {
                    if (rightBehaviorActivated)
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            swipeBehaviorIoTHistoryOnIos.GetViewByVisualState(tabItemHistory, "Normal");
                            tabItemHistory.BackgroundColor = Color.Transparent;
                            History.IsVisible = false;
                        }
                        else
                        {
                            swipeBehaviorIoTHistory.GetViewByVisualState(tabItemHistory, "Normal");
                            tabItemHistory.BackgroundColor = Color.Transparent;
                            History.IsVisible = false;
                        }
                    }
                    else
                    {
                        History.IsVisible = false;
                        tabItemHistory.BackgroundColor = Color.Transparent;
                    }
                }
            });
            #endregion

            #region handle result tab selected

            // A tap on the Result item is ignored while index 0 is selected; otherwise the item
            // moves to its "Selected" state, takes the "ChipColor" application resource as
            // background and shows the Result panel.
            ResultTabSelectedPattern.Subscribe(pattern =>
            {
                if (mainTabView.SelectedIndex == 0) return;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    swipeBehaviorResult.GetViewByVisualState(tabItemResult, "Selected");
                    // The resource is read from Application.Current.Resources and cast to Color,
                    // so the "ChipColor" key must exist there and hold a Color.
                    tabItemResult.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["ChipColor"];
                    Result.IsVisible = true;
                }
                else
                {
                    swipeBehaviorResult.GetViewByVisualState(tabItemResult, "Selected");
                    tabItemResult.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["ChipColor"];
                    Result.IsVisible = true;
                }
            });
            #endregion

            #region handle comment tab selected

            // Ignored while index 1 is selected; otherwise highlights the Comment item and shows
            // its panel the same way as the Result handler.
            CommentTabSelectedPattern.Subscribe(pattern =>
            {
                if (mainTabView.SelectedIndex == 1) return;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    swipeBehaviorComment.GetViewByVisualState(tabItemComment, "Selected");
                    tabItemComment.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["ChipColor"];
                    Comment.IsVisible = true;
                }
                else
                {
                    swipeBehaviorComment.GetViewByVisualState(tabItemComment, "Selected");
                    tabItemComment.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["ChipColor"];
                    Comment.IsVisible = true;
                }
            });
            #endregion

            #region handle history tab selected

            // Ignored while index 2 is selected; otherwise highlights the History item and shows
            // its panel.
            HistoryTabSelectedPattern.Subscribe(pattern =>
            {
                if (mainTabView.SelectedIndex == 2) return;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    swipeBehaviorIoTHistoryOnIos.GetViewByVisualState(tabItemHistory, "Selected");
                    tabItemHistory.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["ChipColor"];
                    History.IsVisible = true;
                }
                else
                {
                    swipeBehaviorIoTHistory.GetViewByVisualState(tabItemHistory, "Selected");
                    tabItemHistory.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["ChipColor"];
                    History.IsVisible = true;
                }
            });
            #endregion

            #region common

            // Tapping this image opens the user search popup through OpenPopUp.
            dximgNotifyNoUsers.Tapped += OpenPopUp;
            #endregion

            // Both list setups register MessagingCenter subscriptions with this page as the
            // subscriber.
            SetUpCommentListView();
            SetUpHistoryListView();
        }

        /// <summary>
        /// Awaits a full refresh, then clears the page's IsBusy flag, which is set to false once
        /// Refresh completes.
        /// </summary>
        public async Task OnRefreshing()
        {
            await Refresh();
            IsBusy = false;
        }

        /// <summary>
        /// Shared reload step, also used as UpdateAction by both view models. It stops early when
        /// the token is already cancelled, or when ContractNo is null while AccountId is set. For
        /// an "IOT" task it copies the identifiers into the readable info view model and stops if
        /// the center id is blank. Otherwise it makes sure an IoT token is available and, on an
        /// Edit page, reloads history.
        /// </summary>
        private async Task Update(CancellationToken token)
        {
            if (token.IsCancellationRequested)
                return;

            if (editFormViewModel.ContractNo is null && editFormViewModel.AccountId != null)
                return;

            // The comparison is an exact, case-sensitive match, so a code such as "iot" skips the
            // IoT branch.
            if (editFormViewModel.TaskCode.Equals("IOT"))
            {
                ReadableInfoViewModel.CenterTypeId = editFormViewModel.CenterId;
                ReadableInfoViewModel.EquipmentCode = editFormViewModel.EquipmentCode;
                ReadableInfoViewModel.RouteCode = editFormViewModel.RouteCode;

                // A null, empty or whitespace-only center id ends the update before any token
                // request or history load.
                if (string.IsNullOrWhiteSpace(ReadableInfoViewModel.CenterTypeId))
                {
                    return;
                }
            }

            await EnSureToken(token);

            if (PageType == Enums.PageType.Edit)
            {
                await editFormViewModel.LoadHistory(token);
            }
        }

        public async Task Refresh()
        {
            // Update is passed CancellationToken.None, so a refresh started here cannot be
            // cancelled through its token.
            await Execute(async () => await Update(CancellationToken.None));
        }


        /// <summary>
        /// Asks the view model whether the current IoT token is valid and requests a new one only
        /// when it is not; the awaited Task.CompletedTask calls finish immediately and add no work.
        /// </summary>
        private async Task EnSureToken(CancellationToken cts)
        {
            if (await editFormViewModel.IoTTokenIsValid())
            {
                await Task.CompletedTask;
            }
            else
            {
                await editFormViewModel.GetIoTToken();
                await Task.CompletedTask;
            }
        }

        /// <summary>
        /// Builds the history rows in code and listens for the history swipe-to-load-more message.
        /// </summary>
        private void SetUpHistoryListView()
        {
            listViewHistory.ItemTemplate = CreateHistoryItemTemplate();

            // The message carries a task id; messages for any other task are ignored, so several
            // open pages do not reload each other's history.
            MessagingCenter.Subscribe<object, int>(this, MessagingCenterKeyOf.HistorySwipeToLoadMore, async (o, id) =>
            {
                if (id != editFormViewModel.Id)
                    return;

                // History is reloaded only on an Edit page, but the swipe layout is cleared in
                // both cases so the swipe gesture is reset.
                if (editFormViewModel.PageType == Enums.PageType.Edit)
                {
                    await editFormViewModel.LoadHistory(CancellationToken.None);
                }

                listViewHistory.ClearSwipeLayout();
            });
        }

        /// <summary>
        /// Each history row is a padded Frame holding the entry's Content above its CreatedText,
        /// which is drawn in the micro font size, right-aligned.
        /// </summary>
        private DataTemplate CreateHistoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var contentLabel = new Label();
                contentLabel.SetBinding(Label.TextProperty, nameof(TaskHistoryDTO.Content));

                var createdLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                };
                createdLabel.SetBinding(Label.TextProperty, nameof(TaskHistoryDTO.CreatedText));
                // Dynamic resources are used so the colors follow later changes to
                // "SecondaryTextColor" and "CardBackgroundColor" instead of being fixed when the
                // row is created.
                createdLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");

                var layout = new StackLayout
                {
                    Padding = new Thickness(0),
                };
                layout.Children.Add(contentLabel);
                layout.Children.Add(createdLabel);

                var frame = new Frame
                {
                    Padding = new Thickness(10),
                    Content = layout,
                };
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");

                return frame;
            });
        }

        #region Set up comment lisview handler

        /// <summary>
        /// Listens for the comment swipe-to-load-more message with the same id filter and Edit-only
        /// reload as the history list, and watches the comment list's property changes to react to
        /// selection.
        /// </summary>
        private void SetUpCommentListView()
        {
            MessagingCenter.Subscribe<object, int>(this, MessagingCenterKeyOf.CommentSwipeToLoadMore, async (o, id) =>
            {
                if (id != editFormViewModel.Id)
                    return;

                if (editFormViewModel.PageType == Enums.PageType.Edit)
                {
                    await editFormViewModel.LoadComment(CancellationToken.None);
                }

                listViewComment.ClearSwipeLayout();
            });
            listViewComment.PropertyChanged += OnListViewPropertyChanged;
        }

        /// <summary>
        /// Runs on every property change of the comment list but acts only when SelectedItem
        /// becomes a TaskCommentDTO whose IsBusy is false.
        /// </summary>
        private void OnListViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var listView = (SfListView)sender;

            if (e.PropertyName == nameof(listView.SelectedItem))
            {
                if (listView.SelectedItem is TaskCommentDTO item)
                {
                    // ItemsSource is cast to ObservableCollection when looking up the index, so
                    // the list's items must be held in that type for this path.
                    var items = listView.ItemsSource as IEnumerable<TaskCommentDTO>;

                    // A new collection is built and assigned so the list is rebound, rather than
                    // mutating the item in place. The copy carries Id, Comment, CreatedText,
                    // UserFullName and the flag; other properties keep their default
                    // values.
                    ObservableCollection<TaskCommentDTO> editableItems = new ObservableCollection<TaskCommentDTO>(items);

                    // The index from the original collection is valid in the copy because the
                    // ObservableCollection constructor keeps item order.
                    int itemIndex = ((ObservableCollection<TaskCommentDTO>)items).IndexOf(item);

                    if (!item.IsBusy)
                    {
                        editableItems[itemIndex] = new TaskCommentDTO
                        {
                            Id = item.Id,
                            Comment = item.Comment,
                            CreatedText = item.CreatedText,
                            UserFullName = item.UserFullName,
                            IsDeleteVisible = true,
                        };

                        editFormViewModel.ObservableComments = editableItems;

                        // The swipe setup differs by platform: on iOS rows swipe from the start
                        // edge by 100, elsewhere from the end edge by 56.
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            listViewComment.SwipeOffset = 100;
                            listViewComment.SwipeDirection = SwipeDirection.Begin;
                        }
                        else
                        {
                            listViewComment.SwipeOffset = 56;
                            listViewComment.SwipeDirection = SwipeDirection.End;
                        }

                        // The swipe handlers are attached here on selection; OnSwipeEnded detaches
                        // itself after it runs.
                        listViewComment.SwipeStarted += OnSwipeStarted;
                        listViewComment.SwipeEnded += OnSwipeEnded;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change in a comment's edit field, where the field's value is treated as the
        /// comment id. An empty value or one that does not parse as an int leaves everything
        /// unchanged. For a matching comment it awaits EditComment, then swaps in a copy with
        /// IsDeleteVisible false so the row drops its delete action.
        /// </summary>
        private async void DevExpress_Xamarin_Forms_PropertyEditor_ValueChanged(object sender, DevExpress.Xamarin.Forms.PropertyEditor.PropertyValueChangedEventArgs e)
        {

            if (((DevExpress.XamarinForms.Editors.TextEdit)sender).PropertyValue.ToString() == string.Empty)
                return;

            if (int.TryParse(((DevExpress.XamarinForms.Editors.TextEdit)sender).PropertyValue.ToString(), out int id))
            {
                // SingleOrDefault throws if two comments share the id, and returns null when none
                // match. When none match, the handler returns.
                var item = editFormViewModel.ObservableComments.SingleOrDefault(o => o.Id == id);

                if (item == null)
                    return;

                // The edit is awaited before the list is rebuilt, so the copy is made from the
                // item's values after EditComment returns.
                await editFormViewModel.EditComment(item, CancellationToken.None);

                var items = listViewComment.ItemsSource as IEnumerable<TaskCommentDTO>;

                ObservableCollection<TaskCommentDTO> editableItems = new ObservableCollection<TaskCommentDTO>(items);

                // The index is looked up in the list's ItemsSource rather than in
                // ObservableComments, so the found item must also be in that collection at the
                // same reference.
                int itemIndex = ((ObservableCollection<TaskCommentDTO>)items).IndexOf(item);

                editableItems[itemIndex] = new TaskCommentDTO
                {
                    Id = item.Id,
                    Comment = item.Comment,
                    CreatedText = item.CreatedText,
                    UserFullName = item.UserFullName,
                    IsDeleteVisible = false,
                };

                editFormViewModel.ObservableComments = editableItems;
            }
        }

        /// <summary>
        /// Resets every row after a swipe: each item is replaced by a copy with IsDeleteVisible
        /// false, the collection is reassigned and the platform swipe offset restored. With an
        /// empty list nothing is replaced and the handler only detaches.
        /// </summary>
        private void OnSwipeEnded(object sender, EventArgs e)
        {
            var items = listViewComment.ItemsSource as IEnumerable<TaskCommentDTO>;

            ObservableCollection<TaskCommentDTO> editableItems = new ObservableCollection<TaskCommentDTO>(items);

            foreach (var item in items)
            {
                // IndexOf is taken on the original collection, whose order matches the copy being
                // filled.
                int itemIndex = ((ObservableCollection<TaskCommentDTO>)items).IndexOf(item);

                editableItems[itemIndex] = new TaskCommentDTO()
                {
                    Id = item.Id,
                    Comment = item.Comment,
                    CreatedText = item.CreatedText,
                    UserFullName = item.UserFullName,
                    IsDeleteVisible = false,
                };

                // The view model receives the same copy on each pass, so after the last item every
                // row in it has been replaced.
                editFormViewModel.ObservableComments = editableItems;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    listViewComment.SwipeOffset = 100;
                }
                else
                {
                    listViewComment.SwipeOffset = 56;
                }
            }

            // Detaching here means one attachment in OnListViewPropertyChanged produces one reset.
            listViewComment.SwipeEnded -= OnSwipeEnded;
        }

        /// <summary>
        /// On iOS only, when the swiped view is a Grid with more than two children, the third child
        /// (index 2) is removed. For example, a grid with three children drops to two, and a later
        /// swipe on it removes nothing more.
        /// </summary>
        private void OnSwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (sender is Grid grid && grid.Children.Count > 2)
                {
                    grid.Children.RemoveAt(2);
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Expands the assignee section and shows the user search popup built from the view model's
        /// search view model, setting OnAfterSearchUser as its OnOk callback.
        /// </summary>
        private void OpenPopUp(object sender, EventArgs e)
        {
            var popup = new TaskUserSearchPopup(editFormViewModel.AsSmartSearchViewModel());
            expanderViewAssignee.IsExpanded = true;
            popup.OnOk = OnAfterSearchUser;
            // PushAsync is not awaited, so this handler returns as soon as the push has started.
            PopupNavigation.Instance.PushAsync(popup);
        }

        /// <summary>
        /// Set as the popup's OnOk callback in OpenPopUp; its body is empty, so the page takes no
        /// action of its own when the popup calls it.
        /// </summary>
        public void OnAfterSearchUser()
        {
        }
    }
}
