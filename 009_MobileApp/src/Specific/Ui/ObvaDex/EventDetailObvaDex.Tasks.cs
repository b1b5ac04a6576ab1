/*
 * Builds and maintains the task and travel-time sections of an event detail page, and applies
 * photo events to its comment-info containers. PrepareTaskGrid calls PrepareTaskElements, which
 * fills the shared taskList of row view models and the obervableTasks collection of choosable
 * tasks. Every row shares that one collection. Rows raise request-named property changes that
 * TaskViewModel_PropertyChanged turns into adding, removing or creating tasks, followed by
 * RefreshTaskActions. RefreshTaskDuration and RefreshDurationPicker derive durations from the
 * start, end and travel pickers. TaskList_CollectionChanged resizes row 1 of taskGrid, so the grid
 * must exist before taskList is filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Helper;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Logic.Service;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Resources;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Switch = Xamarin.Forms.Switch;

namespace MobileApp.Specific.Ui.ObvaDex
{
    public partial class EventDetailObvaDex : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Handles photo events for comment infos. Only events tagged with this page's viewInstance
        /// and of type Photo have any effect. The work is done on the main thread because it
        /// changes bound collections and refreshes views.
        /// </summary>
        public void CommentInfoCellEventReceived(object sender, CommentInfoCellEventArgs e)
        {
            if(e.ViewInstance != this.viewInstance) return;

            Device.BeginInvokeOnMainThread(() =>
            {
                var commentInfo = this.commentInfoContainer;
                var commentInfoViewTmp = this.commentInfoView;

                // A zero TaskContainerIdentifier targets the page's general comment info. Any
                // other value targets the per-task container with that identifier; when none
                // matches, commentInfo becomes null and nothing further happens.
                if (e.TaskContainerIdentifier != default(int))
                {
                    commentInfo = this.commentInfoContainerByTask.FirstOrDefault(c =>
                        c.TaskContainerIdentifier == e.TaskContainerIdentifier);
                    if (commentInfo != null)
                    {
                        // commentInfoByTaskViews is read at the container's index, so it must stay
                        // parallel to commentInfoContainerByTask.
                        commentInfoViewTmp = this.commentInfoByTaskViews[this.commentInfoContainerByTask.IndexOf(commentInfo)];
                    }
                }

                if (commentInfo != null && e.Type == ExpenseCellActionType.Photo)
                {
                    // The content is either the literal marker "REMOVE" or the picture link to
                    // store.
                    if (e.Content != "REMOVE")
                    {
                        // Create new photo
                        if (commentInfo.PictureLinks == null)
                        {
                            commentInfo.PictureLinks = new List<PictureContainerNotify>();
                        }

                        // An entry whose Id matches the event's Id is updated; otherwise a new
                        // entry is appended.
                        var pictureLink = commentInfo.PictureLinks.Where(p => p.Id == e.Id).FirstOrDefault(); 
                        if (pictureLink == null)
                        {
                            // A null or -1 Id takes the next negative value of the shared
                            // ObvaDexManager.VirtualPictureId counter. For example, a counter at
                            // -3 becomes -4, and -4 is used as the Id, so each picture without a
                            // real Id gets a distinct negative Id.
                            var virtualPictureIdTmp = e.Id ?? -1;

                            if (virtualPictureIdTmp == -1)
                            {
                                virtualPictureIdTmp = --ObvaDexManager.VirtualPictureId;
                            }

                            commentInfo.PictureLinks.Add(new PictureContainerNotify()
                            {
                                Id = virtualPictureIdTmp,
                                PictureLink = e.Content,
                                IsModified = true
                            });
                        }
                        else
                        {
                            pictureLink.PictureLink = e.Content;
                            pictureLink.IsModified = true;
                        }
                    }
                    else if (e.Content == "REMOVE" && commentInfo.PictureLinks != null)
                    {
                        // A removed picture stays in the list: its link is overwritten with the
                        // "REMOVE" marker and the entry is flagged as modified.
                        var pictureLink = commentInfo.PictureLinks.Where(p => p.Id == e.Id).FirstOrDefault();
                        if (pictureLink != null)
                        {
                            pictureLink.IsModified = true;
                            pictureLink.PictureLink = "REMOVE";
                        }
                    }

                    if (ObvaDexManager.Instance().CurrentPhotoGrid != null)
                    {
                        // With NoGridRefresh set, the shared photo grid is left as is. Otherwise
                        // it is relaid out and a Refresh cell event with index -1 is sent to
                        // registered receivers.
                        if (!e.NoGridRefresh)
                        {
                            ObvaDexManager.Instance().CurrentPhotoGrid.RefreshPhotoGridLayout();
                            ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(this.viewInstance,
                                null, ExpenseCellActionType.Refresh, -1, null, false, null));
                        }
                    }

                    if (commentInfoViewTmp != null)
                    {
                        commentInfoViewTmp.RefreshPhotoImage(commentInfo);
                    }
                }

            });
        }

        /// <summary>
        /// Returns the task section. When tasks are inactive, or the day is verified and locked and
        /// the selected event has no tasks, the result is an empty white grid. Otherwise it is a
        /// bordered ContentView holding a header row and the task list row.
        /// </summary>
        private View PrepareTaskGrid(Thickness padding)
        {
            this.taskGrid = new Grid() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start };
            this.taskGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            };
            this.taskGrid.RowDefinitions = new RowDefinitionCollection
            {
                 new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)},
                 new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)}
            };
            this.taskGrid.BackgroundColor = Color.White;
            this.taskGrid.Padding = padding;

            if (!this.eventsByDay.ProjectTasksActive || (this.eventsByDay.IsVerifiedAndLocked && this.selectedEvent != null && (this.selectedEvent.ProjectTasks == null || this.selectedEvent.ProjectTasks.Count == 0)))
            {
                return this.taskGrid;
            }

            if (this.taskListView != null)
            {
                this.taskGrid.Children.Remove(this.taskListView);
                this.taskListView = null;
            }

            var headerTitleView = new LabelViewDefault(currentDesignStyleApp)
            {
                VerticalOptions = LayoutOptions.Start,
                Label =
                {
                    Text = SpecificResourcesAccessor.GetString("Tasks"),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemSubtitleTextColor)
                },
                Padding = new Thickness(10, 2)
            };
            this.taskGrid.Children.Add(headerTitleView, 0, 0);

            // Must run before ItemsSource is set, because it creates the taskList instance that
            // the list view binds to.
            this.PrepareTaskElements();
            TaskListCell.CurrentDesign = currentDesignStyleApp;
            this.taskListView = new ListViewDefault(CurrentDesignStyleList, ListViewCachingStrategy.RetainElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(typeof(TaskListCell)),
                
                RowHeight = TaskRowHeight,
            };

            this.taskListView.ItemSelected += this.TaskListViewItemSelected;
            
            this.taskListView.ItemsSource = this.taskList;

            this.taskGrid.Children.Add(this.taskListView, 0, 1);

            // The container's two-unit padding over the border colour shows as a frame around the
            // white task grid.
            this.taskGridContainer = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleList.List.ItemBorderColor),
                Padding = 2,
                Margin = DayDetailObvaDex.CurrentDesignStyleList.List.ItemPaddingPlatform,
                Content = this.taskGrid
            };
            // Adds 5 to the top and 10 to the bottom of the platform item margin.
            this.taskGridContainer.Margin = new Thickness(taskGridContainer.Margin.Left, taskGridContainer.Margin.Top + 5, taskGridContainer.Margin.Right, taskGridContainer.Margin.Bottom + 10);
            
            return this.taskGridContainer;
        }


        /// <summary>
        /// Rows are not meant to stay selected, so each selection is cleared at once. Clearing
        /// raises ItemSelected again with a null item, which only sets null once more.
        /// </summary>
        private void TaskListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Cancel the selection
            this.taskListView.SelectedItem = null;
        }

        /// <summary>
        /// Each task of the selected event is matched to the day's task catalog by
        /// ProjectTaskCatalogId. A task with no catalog id, or with an id not in the catalog, is
        /// appended to obervableTasks and selected at its new index. For example, with 3 catalog
        /// entries an unmatched task lands at index 3, and its row keeps its name and code as a new
        /// task.
        /// </summary>
        void PrepareTaskElements()
        {
            this.taskList = new ObservableCollection<TaskContainerViewModel>();
            this.taskList.CollectionChanged += TaskList_CollectionChanged;
            this.obervableTasks = new ObservableCollection<ProjectTaskContainer>(this.eventsByDay.ProjectTasks);

            if (this.selectedEvent != null && this.selectedEvent.ProjectTasks != null)
            {
                foreach (var projectTask in this.selectedEvent.ProjectTasks)
                {
                    int taskIndex = -1;
                    if (projectTask.ProjectTaskCatalogId.HasValue)
                    {
                        // With no match, FirstOrDefault yields null and IndexOf returns -1, which
                        // routes the task to the append branch.
                        taskIndex = this.obervableTasks.IndexOf(obervableTasks.Where(t => t.ProjectTaskCatalogId == projectTask.ProjectTaskCatalogId.Value).FirstOrDefault());
                    }

                    bool createNewTask = false;
                    if (taskIndex < 0)
                    {
                        createNewTask = true;
                        this.obervableTasks.Add(projectTask);

                        taskIndex = this.obervableTasks.Count() - 1;
                    }

                    var taskCellContent = new TaskContainerViewModel()
                    {
                        ProjectTask = projectTask,
                        Tasks = this.obervableTasks,
                        SelectedTask = taskIndex,
                        Time = TimeSpan.FromMinutes(projectTask.DurationInMinutes)
                    };

                    if (createNewTask)
                    {
                        taskCellContent.NewTaskName = projectTask.ProjectTaskName;
                        taskCellContent.NewTaskCode = projectTask.ProjectTaskCode;
                    }

                    taskCellContent.PropertyChanged += this.TaskViewModel_PropertyChanged;

                    this.taskList.Add(taskCellContent);
                }
            }
            

            // An editable event with no tasks still gets one empty row (SelectedTask -1), so the
            // user has a place to pick or create a task.
            if (!this.isReadOnly && this.taskList != null && this.taskList.Count == 0)
            {
                var taskCellContent = new TaskContainerViewModel()
                {
                    ProjectTask = null,
                    Tasks = this.obervableTasks,
                    SelectedTask = -1,
                    Time = default(TimeSpan)
                };
                taskCellContent.PropertyChanged += this.TaskViewModel_PropertyChanged;

                this.taskList.Add(taskCellContent);
            }

            this.RefreshTaskActions();
        }

        /// <summary>
        /// Row view models signal user actions by raising property changes named after request
        /// properties. NewTaskRequest appends a blank row. RemoveTaskRequest detaches and removes
        /// the sender. SaveNewTaskRequest adds a task built from the entered name and code to the
        /// shared choices and selects it. A SelectedTask change only refreshes the task comment
        /// infos.
        /// </summary>
        private void TaskViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TaskContainerViewModel.NewTaskRequest))
            {
                if (this.taskList != null)
                {
                    var taskCellContent = new TaskContainerViewModel()
                    {
                        ProjectTask = null,
                        Tasks = this.obervableTasks,
                        SelectedTask = -1,
                        Time = default(TimeSpan)
                    };
                    taskCellContent.PropertyChanged += this.TaskViewModel_PropertyChanged;

                    this.taskList.Add(taskCellContent);
                    this.RefreshTaskActions();
                }
            }
            else if(e.PropertyName == nameof(TaskContainerViewModel.RemoveTaskRequest))
            {
                if (sender is TaskContainerViewModel model && this.taskList != null)
                {
                    // Unsubscribing first keeps the removed row from sending requests to this page
                    // later.
                    model.PropertyChanged -= this.TaskViewModel_PropertyChanged;

                    this.taskList.Remove(model);
                    this.RefreshTaskActions();
                }
            }
            else if(e.PropertyName == nameof(TaskContainerViewModel.SaveNewTaskRequest))
            {
                if (sender is TaskContainerViewModel model)
                {
                    ProjectTaskContainer taskContainer = new ProjectTaskContainer()
                    {
                        ProjectTaskName = model.NewTaskName,
                        ProjectTaskCode = model.NewTaskCode
                    };
                    // SearchText is set to the name so the new task can be found by name like the
                    // other choices.
                    taskContainer.SearchText = taskContainer.ProjectTaskName;

                    this.obervableTasks.Add(taskContainer);

                    model.Tasks = this.obervableTasks;
                    // The new task was appended last, so its index is Count - 1.
                    model.SelectedTask = this.obervableTasks.Count() - 1;
                    this.RefreshTaskActions();
                }
            }
            else if (e.PropertyName == nameof(TaskContainerViewModel.SelectedTask))
            {
                this.RefreshInfoCommentForTasks();
            }
        }

        /// <summary>
        /// In read-only mode every row loses add, edit and delete. A single row cannot be deleted
        /// but can add and edit. With several rows, all can edit and delete but only the last can
        /// add. For example, with 3 rows only row 2 shows add. An empty list changes no flags, and
        /// every path ends by refreshing the task comment infos.
        /// </summary>
        void RefreshTaskActions()
        {
            if (this.taskList == null) return;

            if (this.isReadOnly)
            {
                foreach (var taskCellContent in this.taskList)
                {
                    taskCellContent.CanAdd = false;
                    taskCellContent.CanEdit = false;
                    taskCellContent.CanDelete = false;
                }

                this.RefreshInfoCommentForTasks();
                return;
            }
            

            if (this.taskList.Count == 1)
            {
                this.taskList[0].CanDelete = false;
                this.taskList[0].CanAdd = !this.isReadOnly;
                this.taskList[0].CanEdit = !this.isReadOnly;
            }
            else if(this.taskList.Count > 1 && !this.isReadOnly)
            {
                this.taskList[this.taskList.Count - 1].CanAdd = true;
                this.taskList[this.taskList.Count - 1].CanEdit = true;
                this.taskList[this.taskList.Count - 1].CanDelete = true;

                for(int i = 0; i < this.taskList.Count - 1; i++)
                {
                    this.taskList[i].CanAdd = false;
                    this.taskList[i].CanEdit = true;
                    this.taskList[i].CanDelete = true;
                }
            }

            this.RefreshInfoCommentForTasks();
        }
        /// <summary>
        /// Runs only when work time may be entered as a duration. An end before the start is taken
        /// as crossing midnight: 22:00 to 02:00 gives 02:00 + 24h - 22:00 = 4h. The picker is
        /// written only when the minutes differ, to avoid a needless property change.
        /// </summary>
        void RefreshDurationPicker()
        {
            if (!this.eventsByDay.WorkTimeInDurationAllowed)
            {
                return;
            }

            TimeSpan durationTmp;
            if (this.endTimePicker.Time < this.startTimePicker.Time)
            {
                durationTmp = this.endTimePicker.Time + TimeSpan.FromHours(24) - this.startTimePicker.Time;
            }
            else
            {
                durationTmp = this.endTimePicker.Time - this.startTimePicker.Time;
            }

            if (durationTmp.TotalMinutes != this.durationTimePicker.Time.TotalMinutes)
            {
                this.durationTimePicker.Time = durationTmp;
            }
        }
        /// <summary>
        /// Auto-fills the time of the only task row. It applies only when tasks are active and
        /// mandatory and there is exactly one row; with several rows the user splits the time by
        /// hand.
        /// </summary>
        void RefreshTaskDuration()
        {
            if (!this.eventsByDay.ProjectTasksActive)
            {
                return;
            }
            if (this.eventsByDay != null && !this.eventsByDay.ProjectTaskMandatory)
            {
                return;
            }
            if (this.taskList != null && this.taskList.Count == 1)
            {
                // An all-day event starts from the day's expected minutes. Otherwise the time span
                // between the pickers is used, rounded to whole minutes.
                int durationInMinutesTmp = this.eventsByDay.FullDayExpectedMinutes;
                int travelTimeInMinutesTmp = 0;
                
                // Travel time is subtracted only when it is counted inside work time and the event
                // is not all-day.
                if (this.travelTimePicker != null && this.eventsByDay.TravelTimeIsIncludedInWorkTime && !this.allDaySwitch.IsToggled)
                {
                    travelTimeInMinutesTmp = (int)Math.Round(this.travelTimePicker.Time.TotalMinutes);
                }

                if (!this.allDaySwitch.IsToggled)
                {
                    durationInMinutesTmp = (int) Math.Round((this.endTimePicker.Time - this.startTimePicker.Time).TotalMinutes);
                }

                if (durationInMinutesTmp < 0)
                {
                    durationInMinutesTmp = durationInMinutesTmp + 24 * 60; // add 24 hours when the end lies after midnight
                }
                if (durationInMinutesTmp >= 0)
                {
                    // For example, 08:00 to 17:00 gives 540 minutes, and 30 minutes of travel
                    // leaves 510. Travel longer than the span is clamped to 0.
                    durationInMinutesTmp = durationInMinutesTmp - travelTimeInMinutesTmp;

                    if (durationInMinutesTmp < 0)
                    {
                        durationInMinutesTmp = 0;
                    }   

                    // The row is written only when its minutes differ, so repeated refreshes raise
                    // no extra change events.
                    if (this.taskList[0].Time.TotalMinutes != durationInMinutesTmp)
                    {
                        this.taskList[0].Time = TimeSpan.FromMinutes(durationInMinutesTmp);
                    }
                }
            }
        }

        /// <summary>
        /// Grows the list row (row 1 of taskGrid) to the row count times TaskRowHeight; 3 rows use
        /// 3 × TaskRowHeight. This depends on PrepareTaskGrid having created taskGrid with two
        /// rows.
        /// </summary>
        private void TaskList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.taskList != null)
            {
                this.taskGrid.RowDefinitions[1].Height = this.taskList.Count() * TaskRowHeight;
            }
        }

        /// <summary>
        /// Returns the travel-time row: a label and a time picker in a 2:1 column split. When
        /// travel time is inactive, or the day is verified and locked and the event has zero travel
        /// time, an empty white grid is returned and travelTimePicker is not created.
        /// </summary>
        View PrepareTravelTimeGrid(Thickness padding)
        {
            this.travelTimeGrid = new Grid() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start };
            this.travelTimeGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            };
            this.travelTimeGrid.RowDefinitions = new RowDefinitionCollection
            {
                 new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)}
            };
            this.travelTimeGrid.BackgroundColor = Color.White;
            this.travelTimeGrid.Padding = new Thickness(0);
            this.travelTimeGrid.Margin = new Thickness(0);

            if (!this.eventsByDay.TravelTimeActive || (this.eventsByDay.IsVerifiedAndLocked && this.selectedEvent != null && this.selectedEvent.TravelTime.TotalMinutes == 0))
            {
                return this.travelTimeGrid;
            }
            var headTitleView = new LabelViewDefault(currentDesignStyleApp)
            {
                VerticalOptions = LayoutOptions.Center,
                Label =
                {
                    Text = this.eventsByDay.LabelTravelTimeWorkTime,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemSubtitleTextColor)
                }
            };
            this.travelTimeGrid.Children.Add(headTitleView, 0, 0);

            // The picker starts at the selected event's travel time (zero for a new event) and is
            // disabled in read-only mode.
            this.travelTimePicker = new TimePickerExtended()
            {
                HorizontalOptions = LayoutOptions.Start,
                Time = this.selectedEvent == null ? default(TimeSpan) : this.selectedEvent.TravelTime,
                Format = "HH:mm",
                Margin = UiHelper.DeviceOnPlatform(new Thickness(5), new Thickness(0), new Thickness(0)),
                IsEnabled = !this.isReadOnly
            };
            // Each time change re-runs RefreshTaskDuration, so a single task's time follows the
            // travel time whenever travel counts as work time.
            this.travelTimePicker.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    this.RefreshTaskDuration();
                }
            };
            this.travelTimeGrid.Children.Add(this.travelTimePicker, 1, 0);
            return this.travelTimeGrid;
        }
    }
}
