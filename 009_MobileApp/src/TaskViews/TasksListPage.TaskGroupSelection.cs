/*
 * Shows task groups ordered by priority and keeps one group selected, with two buttons that move
 * the selection toward higher or lower priority. Each time the page appears it builds a new view
 * model, subscribes to its filtering event and to a "Tap" message, and then polls until the view
 * model's task-loading task has completed before it syncs the list selection and the button
 * states. The "Tap" handler asks the user to pick one of three sets of color filter options, loads
 * them into a popup's combo, and on OK rebuilds the toolbar and sets the view model's
 * AutoAssignPoints. OnDisappearing removes the event and message subscriptions that OnAppearing
 * added.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Application.MobileApp.DTOs;
using Syncfusion.XForms.Buttons;
using Application.MobileApp.ViewModels;
using Syncfusion.XForms.PopupLayout;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Syncfusion.XForms.BadgeView;
using MobileApp.TaskViews.Filter;
using MobileApp.TaskViews.CreateEdit;
using Color = System.Drawing.Color;
using Domain.Constants;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksListPage : ContentPage
    {
        /// <summary>
        /// Only loads the XAML; the view model and all subscriptions are set up in OnAppearing, so
        /// they are rebuilt on every appearance.
        /// </summary>
        public TasksListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: BindingContext must be assigned before any step that casts it. The
        /// polling in WhenAllExecutionDone is not awaited here, so OnAppearing returns before the
        /// selection is synced.
        /// </summary>
        protected override void OnAppearing()
        {
            CreatePopup();
            
            BindingContext = new TasksListVM(Navigation);
            // Paired with the -= in OnDisappearing, so each appearance leaves exactly one handler
            // attached.
            TaskListVM.TasksFiltered += OnTaskSelected;
            // Registers the "Tap" handler; OnDisappearing unsubscribes it with the same type
            // arguments and message name.
            TasksCallColorFilterSelectDialog();
            // Resets the relevance filter to its first entry on every appearance.
            TaskListFilter.SelectedRelevanceIndex = 0;
            WhenAllExecutionDone().Execute();
            VerifyPlatform();
        }

        private void OnFinishEditTask()
        {
            TaskListVM taskListVM = (TaskListVM) BindingContext;
            taskListVM.FinishEditTask();
        }

        /// <summary>
        /// Both the sender and the filtered array are ignored; the selection is rebuilt from the
        /// view model's current TaskGroupList.
        /// </summary>
        private void OnTaskSelected(object sender, TaskGroupDTO[] taskGroups)
        {
            ChangeSelectedIndexOnTaskGroupList();
        }

        /// <summary>
        /// Sorts groups by Priority, highest first, so index 0 is the top group. An end button is
        /// disabled when the selection sits at that end; otherwise the selection is moved down
        /// through OnButtonBottomClicked. Example: with priorities 5, 3 and 1 and nothing selected,
        /// the 5 group is used and More is disabled. With 3 selected, neither end matches, so
        /// OnButtonBottomClicked runs.
        /// </summary>
        public void ChangeSelectedIndexOnTaskGroupList()
        {
            TaskListVM taskListVM = (TaskListVM) BindingContext;

            var orderedCollection = taskListVM.TaskGroupList.OrderByDescending(l => l.Priority).ToList();
            if (orderedCollection.Any())
            {
                var firstItemPriority = orderedCollection[0];
                var lastItemPriority = orderedCollection[^1];
                var itemPriority = taskListVM.TaskGroupSelected;

                // Falls back to the top group when the view model has no selection or the list
                // shows none.
                if (itemPriority == null || TaskGroupList.SelectedIndex == -1)
                {
                    itemPriority = firstItemPriority;
                }

                // Ends are matched by Priority value rather than by reference, so any group that
                // shares the top or bottom priority counts as that end.
                if (itemPriority.Priority == firstItemPriority.Priority )
                {
                    MorePriorityButton.IsEnabled = false;
                }
                else if  (itemPriority.Priority == lastItemPriority.Priority)
                {
                    LessPriorityButton.IsEnabled = false;
                }
                else
                {
                    // Passing nulls is allowed because OnButtonBottomClicked never reads its
                    // sender or event arguments.
                    OnButtonBottomClicked(null, null);
                }

                // If several groups share a priority, the index is that of the first one in the
                // ordered list. It becomes -1 when the selected group's priority is not in the
                // list.
                var itemToSelectedIndex = orderedCollection.FirstOrDefault(l => l.Priority == itemPriority.Priority);
                TaskGroupList.SelectedIndex = itemToSelectedIndex == null ? -1 : orderedCollection.IndexOf(itemToSelectedIndex);
                // Uses the view model's current selection rather than the local itemPriority, so
                // the fallback chosen above does not reach SelectedItem.
                TaskGroupList.SelectedItem = taskListVM.TaskGroupSelected;
            }
            else
            {
                // With no groups, neither direction is possible, so both buttons are disabled.
                MorePriorityButton.IsEnabled = false;
                LessPriorityButton.IsEnabled = false;
            }
        }
        
        /// <summary>
        /// Reads BindingContext once, so the loop keeps watching this view model even if a later
        /// appearance replaces it. The status is checked every 100 ms. If the task faults or is
        /// canceled, it never reaches RanToCompletion and the loop does not end.
        /// </summary>
        private async Task WhenAllExecutionDone()
        {
            TaskListVM taskListVM = (TaskListVM) BindingContext;
            while (taskListVM.getTasksTask.Task.Status != TaskStatus.RanToCompletion)
            {
                await Task.Delay(100);
            }

            ChangeSelectedIndexOnTaskGroupList();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            
            // A wider-than-tall size is treated as landscape; a square size takes the portrait
            // branch. In landscape the indicator spans two grid columns and the padding is wider.
            if (width > height)
            {
                Grid.SetColumnSpan(Indicator, 2);
                PageGrid.Padding = new Thickness(70, 15);
                InfoStack.Padding = new Thickness(25);
                Indicator.Margin = new Thickness(0, 0, 25, 0);
            }
            else
            {
                Grid.SetColumnSpan(Indicator, 1);
                PageGrid.Padding = new Thickness(15);
                InfoStack.Padding = new Thickness(15);    
                Indicator.Margin = new Thickness(0, 0, 15, 0);
            }
        }

        /// <summary>
        /// Clearing first keeps repeated OK clicks from stacking toolbar items. The badge and
        /// number editor are built and wired, but only toolbarItem is added to ToolbarItems.
        /// AutoAssignPoints is set to the editor's starting value of 1.
        /// </summary>
        private void AddRightToolbarIcon()
        {
            ToolbarItems.Clear();
            
            SfBadge badge = new SfBadge();
            NumberEditor numberEditor = new NumberEditor();
            numberEditor.Minimum = 0;
            numberEditor.ValueChangeMode = ValueChangeMode.onKeyFocus;
            numberEditor.FontSize = 11;
            numberEditor.WidthRequest = 40;
            numberEditor.HeightRequest = 30;
            numberEditor.BadgeText = "×";    
            numberEditor.BadgeFontSize = 16;
            numberEditor.Value = 1;
            numberEditor.ValueChange += NumberEditorOnValueChange;
            numberEditor.BackgroundColor = Color.Transparent;

            badge.BadgeOffset = new Point(5, -5);
            badge.BadgeSettings.BackgroundColor = Xamarin.Forms.Color.Red;
            badge.BadgeSettings.TextColor = Xamarin.Forms.Color.White;
            // The value is 1 at this point, so the badge starts with no text; any other value
            // shows as "×" plus the number.
            badge.BadgeText = (numberEditor.Value == 1 ? null : ("×" + numberEditor.Value));
            badge.HeightRequest = 20;
            
            ((TaskListVM) BindingContext).AutoAssignPoints = ((int) numberEditor.Value);

            badge.Content = numberEditor;
            // Makes the badge reachable from the editor, which NumberEditorOnValueChange relies on
            // when it casts BindingContext back to SfBadge.
            numberEditor.BindingContext = badge;
            
            var toolbarItem = new ToolbarItem();
            toolbarItem.IconImageSource = "select_task";
            toolbarItem.Priority = 2;
            toolbarItem.Text = "Assign a task";
            // The lambda reads BindingContext when the item is tapped, so it acts on whichever
            // view model is bound at that moment.
            toolbarItem.Command = new Command((() => ((TaskListVM) BindingContext).SetTaskSelected()));
            
            // Replaces the string icon source assigned a few lines above; this FileImageSource is
            // the one that takes effect.
            toolbarItem.IconImageSource = new FileImageSource {File = "select_task.png"};
            
            ToolbarItems.Add(toolbarItem);

        }
        
        /// <summary>
        /// Closes any popup that is still open, keeps the screen on under Android, and centers the
        /// selected-task label on phones. KeepScreenOn is not reset when the page disappears.
        /// </summary>
        private void VerifyPlatform()
        {
            if (SyncfusionPopupMenu.AnyPopupOpened())
            {
                SyncfusionPopupMenu.HideAllPopups();
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                DeviceDisplay.KeepScreenOn = true;
            }

            if (Device.Idiom == TargetIdiom.Phone)
            {
                SelectedTaskLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            }
        }
        

        /// <summary>
        /// Finds the badge through the editor's BindingContext, which AddRightToolbarIcon sets.
        /// Example: a value of 3 shows "×3" and sets 3 points; a value of 1 clears the badge text.
        /// The int cast drops any fractional part.
        /// </summary>
        private void NumberEditorOnValueChange(object sender, ValueEventArgs e)
        {
            var num = (NumberEditor) sender;

            SfBadge badge = ((SfBadge) num.BindingContext);
            badge.BadgeText = (num.Value == 1 ? null : ("×" + num.Value));

            ((TaskListVM) BindingContext).AutoAssignPoints = ((int) num.Value);
        }
        
        /// <summary>
        /// Finishes an open edit before leaving. The handler and the message subscription removed
        /// here match the ones added in OnAppearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            
            if (TaskListVM.IsPopupOpened)
            {
                TaskListVM.FinishEditTask();
            }
            
            TaskListVM.TasksFiltered -= OnTaskSelected;
            MessagingCenter.Unsubscribe<TasksListPage, Pick>(this, "Tap");
        }

        /// <summary>
        /// Groups are sorted by Priority with the highest first, so FirstOrDefault with a greater
        /// priority returns the highest group overall, not the next one up. Example: with 5, 3 and
        /// 1 and 1 selected, the 5 group is chosen. TaskGroupSelected must be non-null when the
        /// list has groups, because the filter reads its Priority.
        /// </summary>
        public async void OnButtonTopClicked(Object sender, EventArgs e)
        {
            TaskListVM taskListVM = (TaskListVM) BindingContext;
            
            if (taskListVM.TaskGroupList.Any())
            {
                var taskGroupOrdered = taskListVM.TaskGroupList.OrderByDescending(c => c.Priority);
                
                var result = taskGroupOrdered.FirstOrDefault(c => c.Priority > taskListVM.TaskGroupSelected.Priority);

                if (result != null)
                {
                    taskListVM.TaskGroupSelected = result;
                    TaskGroupList.SelectedIndex = taskGroupOrdered.ToList().IndexOf(result);
                    // After moving up, a lower group exists, so Less is re-enabled; More is not
                    // disabled here.
                    LessPriorityButton.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// In the descending order, LastOrDefault with a smaller priority returns the lowest group
        /// overall. Example: with 5, 3 and 1 and 5 selected, the 1 group is chosen. The same
        /// non-null requirement on TaskGroupSelected applies.
        /// </summary>
        public async void OnButtonBottomClicked(Object sender, EventArgs e)
        {
            TaskListVM taskListVM = (TaskListVM) BindingContext;

            if (taskListVM.TaskGroupList.Any())
            {
                var taskGroupOrdered = taskListVM.TaskGroupList.OrderByDescending(c => c.Priority);

                var result = taskGroupOrdered.LastOrDefault(c => c.Priority < taskListVM.TaskGroupSelected.Priority);

                if (result != null)
                {
                    taskListVM.TaskGroupSelected = result;
                    TaskGroupList.SelectedIndex = taskGroupOrdered.ToList().IndexOf(result);
                    // After moving down, a higher group exists, so More is re-enabled.
                    MorePriorityButton.IsEnabled = true;
                }
            }
        }
        
        /// <summary>
        /// The member names serve as action-sheet button texts through ToString, and the switch in
        /// the "Tap" handler matches those same strings, so renaming a member means changing its
        /// case label too.
        /// </summary>
        enum Pick
        {
            First,
            Second,
            Third
        }

        /// <summary>
        /// Pairs a display label with a color filter as one combo entry; the label is fixed after
        /// construction, while FilterColor can be replaced.
        /// </summary>
        public class TaskOption
        {
            public TaskOption(string option, TaskColorFilterDTO filterColor)
            {
                Option = option;
                FilterColor = filterColor;
            }
            
            public TaskColorFilterDTO FilterColor { get; set; }
            
            public string Option { get; }
        }

        /// <summary>
        /// The dates are computed once at subscription time, not for each message. toDate is now
        /// plus 15 days, and fromDate subtracts the same 15 days, so fromDate equals the current
        /// time. The page and Pick arguments of the handler are not used.
        /// </summary>
        private void TasksCallColorFilterSelectDialog()
        {
            var toDate = DateTime.Now.AddDays(15);
            var fromDate = toDate.AddDays(-15);
            
            MessagingCenter.Subscribe<TasksListPage, Pick>(this, "Tap", async (page, count) => {
                // A new collection is built for each message, so choices from earlier taps do not
                // carry over.
                var source = new ObservableCollection<TaskOption>();
                var action = await this.DisplayActionSheet("Select", "Close", null,  Pick.First.ToString(), Pick.Second.ToString(), Pick.Third.ToString());
                
                // Choosing "Close" matches no case, so the popup still opens with an empty combo.
                switch (action)
                {
                    case "First":
                        source.Add(new TaskOption
                        ("Options background",
                            new TaskColorFilterDTO
                            (
                                fromDate,
                                toDate,
                                Color.Aqua,
                                Color.White,
                                0,
                                0,
                                Color.BlueViolet,
                                Color.Bisque,
                                10, 
                                "Pending Option"
                            ) 
                        ));
                        source.Add(new  TaskOption
                        (
                            "Options background 2", 
                            new TaskColorFilterDTO
                            (
                                fromDate,
                                toDate,
                                Color.LightBlue,
                                Color.White,
                                0,
                                0,
                                Color.BlueViolet,
                                Color.Beige,
                                1, 
                                "Pending option"
                            ) 
                        ));
                        source.Add(new  TaskOption
                        (
                            "Expiration Date", 
                            new TaskColorFilterDTO
                            (
                                new DateTime(2021, 11, 22),
                                new DateTime(2022, 01, 17),
                                Color.White,
                                Color.White,
                                0,
                                0,
                                Color.BlueViolet,
                                Color.GreenYellow,
                                1, 
                                "Pending Option Expiration"
                            ) 
                        ));
                        break;
                    case "Second":
                        source.Add(new TaskOption
                        ("Options background 3",
                            new TaskColorFilterDTO
                            (
                                fromDate,
                                toDate,
                                Color.Bisque,
                                Color.White,
                                0,
                                0,
                                Color.BlueViolet,
                                Color.Aqua,
                                0, 
                                "Pending Option"
                            ) 
                        ));
                        source.Add(new  TaskOption
                        (
                            "Options background 4", 
                            new TaskColorFilterDTO
                            (
                                fromDate,
                                toDate,
                                Color.Aqua,
                                Color.White,
                                0,
                                0,
                                Color.CadetBlue,
                                Color.DarkGoldenrod,
                                1, 
                                "Pending option"
                            ) 
                        ));
                        source.Add(new  TaskOption
                        (
                            "Expiration Date", 
                            new TaskColorFilterDTO
                            (
                                new DateTime(2021, 11, 22),
                                new DateTime(2022, 01, 17),
                                Color.White,
                                Color.White,
                                0,
                                0,
                                Color.FromArgb(255, 100, 0, 255),
                                Color.Gold,
                                1, 
                                "Pending Option Expiration"
                            ) 
                        ));
                        break;
                    case "Third":
                        source.Add(new TaskOption
                        ("Options background 5",
                            new TaskColorFilterDTO
                            (
                                fromDate,
                                toDate,
                                Color.Fuchsia,
                                Color.White,
                                0,
                                0,
                                Color.OrangeRed,
                                Color.OrangeRed,
                                15,
                                "Pending Option"
                            ) 
                        ));
                        source.Add(new  TaskOption
                        (
                            "Options background 6", 
                            new TaskColorFilterDTO
                            (
                                fromDate,
                                toDate,
                                Color.PowderBlue,
                                Color.White,
                                0,
                                0,
                                Color.OrangeRed,
                                Color.DeepPink,
                                0,
                                "Pending option"
                            ) 
                        ));
                        source.Add(new  TaskOption
                        (
                            "Expiration Date", 
                            new TaskColorFilterDTO
                            (
                                new DateTime(2021, 11, 22),
                                new DateTime(2022, 01, 17),
                                Color.White,
                                Color.White,
                                0,
                                0,
                                Color.BlueViolet,
                                Color.Red,
                                1, 
                                "Pending Option Expiration"
                            ) 
                        ));
                        break;
                }


                // A new popup is created for each message. Its OK button has both a Clicked
                // handler and a Command, and both run on one click.
                var popup = new MorePopup();
                
                popup.PopupView.ShowOverlayInScrollView = true;
                popup.PopupView.ShowMessageOnConfirmation = true;
                popup.PopupView.ShowMessageOnClearing = true;
                popup.PopupView.ClearOnDisappearing = true;
                popup.PopupView.AppearanceMode = ActionButtonAppearanceMode.RoundRectangle;     
                
                // Rebuilds the toolbar and closes the popup; AddRightToolbarIcon clears the
                // existing items first.
                popup.OkButton.Clicked += (o, args) =>
                {
                    AddRightToolbarIcon();
                    popup.Hide();
                };
                
                popup.OkButton.Command = new Command((() => popup.PopupView.ShowConfirmationMessageView()));
                popup.OtherActionButton.Command = new Command((() => popup.PopupView.ShowClearMessageView()));
                
                // Copies the options into the combo one at a time; the combo takes TaskOption
                // objects, not just their labels.
                source.ToList().ForEach(c => popup.ColoredFilterCombo.Items.Add(c));
                
                popup.Show();
            });
        }

    }
}
