/*
 * Switches the event detail form between work-time and absence modes, keeps one comment panel per
 * selected task in step with the task list, fills the absence, project and bonus picker data,
 * rounds minutes, and checks required selections before sending. The task comment state lives in
 * three collections: commentInfoContainerByTask, commentInfoByTaskViews and the children of
 * infoCommentByTaskStack. They are read and changed at the same index, so every add or removal
 * must touch all three in the same order. ReplaceWorkTimeByAbsence removes every task comment
 * panel, and ReplaceAbsenceByWorkTime rebuilds them through RefreshInfoCommentForTasks. Both
 * switches end by calling DisplayOrHideBonusDefinitionPicker.
 */
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic.Service;
using MobileApp.Specific.Resources;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using GlobalResources = MobileApp.Resources.GlobalResources;


namespace MobileApp.Specific.Ui.ObvaDex
{
    public partial class EventDetailObvaDex : ContentPageExtended, IApiCallerDone
    {

        /// <summary>
        /// Records which form is showing. The two Replace methods set it, and ValidateBeforeSending
        /// reads it to decide which selection is required.
        /// </summary>
        enum EventKind { WorkTime, Absence };

        /// <summary>
        /// Matches the task comment panels to taskList in separate passes. It first finds tasks
        /// that need a panel, then relabels or marks stale panels, then removes the stale ones, and
        /// last adds the new ones. Finding the changes before making them means no collection is
        /// changed while it is being enumerated. The method does nothing when eventsByDay is
        /// missing or project tasks are not active.
        /// </summary>
        private void RefreshInfoCommentForTasks()
        {
            if (eventsByDay == null || !eventsByDay.ProjectTasksActive) return;

            IList<TaskContainerViewModel> taskContainerListToAdd = new List<TaskContainerViewModel>();

            IList<CommentInfoContainerNotify> commentInfoContainerListToRemove = new List<CommentInfoContainerNotify>();

            //Check if new TaskContainer are selected which has not their related CommentInfo existing
            if (taskList != null)
            {
                foreach (TaskContainerViewModel taskContainer in taskList)
                {
                    // A task needs a new panel only when no container already carries its
                    // VirtualIdentifier and a task has really been picked; a SelectedTask of -1
                    // means none.
                    if (commentInfoContainerByTask.FirstOrDefault(c => c.TaskContainerIdentifier == taskContainer.VirtualIdentifier) == null
                        && taskContainer.SelectedTask > -1)
                    {
                        taskContainerListToAdd.Add(taskContainer);

                    }
                }
            }

            //Check if CommentInfoContainer related to removed TaskContainer still exists 
            foreach (CommentInfoContainerNotify commentInfoContainer in commentInfoContainerByTask)
            {
                TaskContainerViewModel taskContainer = null;
                // When taskList is null, no match can be found, so every existing container is
                // marked for removal.
                if (taskList != null) taskContainer = taskList.FirstOrDefault(c => c.VirtualIdentifier == commentInfoContainer.TaskContainerIdentifier);
                if (taskContainer == null)
                {
                    commentInfoContainerListToRemove.Add(commentInfoContainer);

                }
                else
                {
                    string taskContainerText = "";

                    if (taskContainer.SelectedTask > -1)
                    {
                        taskContainerText = taskContainer.Tasks[taskContainer.SelectedTask].ProjectTaskName;
                        // CommentInfoTaskLabel is used as a format string that takes the task
                        // name. For example, "Comment for {0}" with the task "Paint" gives
                        // "Comment for Paint".
                        commentInfoContainer.Label = string.Format(eventsByDay.CommentInfoTaskLabel, taskContainerText);
                        // The view is found at the same index as its container, which depends on
                        // the three collections staying aligned.
                        commentInfoByTaskViews[commentInfoContainerByTask.IndexOf(commentInfoContainer)].RefreshLabel(commentInfoContainer);
                    }
                    else
                    {
                        // The task container still exists but no task is chosen in it any more, so
                        // its comment panel is dropped as well.
                        commentInfoContainerListToRemove.Add(commentInfoContainer);
                    }

                }
            }

            //Remove CommentInfoContainer linked to removed TaskContainer 
            foreach (CommentInfoContainerNotify commentInfoContainer in commentInfoContainerListToRemove)
            {
                // The index is looked up again on each pass because earlier removals shift later
                // positions. That one index is then used to remove the stack child and the view,
                // so the collections stay aligned. An index of -1 skips a container that is
                // already gone.
                int replacementIndex = commentInfoContainerByTask.IndexOf(commentInfoContainer);
                if (replacementIndex > -1)
                {
                    CommentInfoView commentToRemove = commentInfoByTaskViews[replacementIndex];
                    View commentContainerToRemove = infoCommentByTaskStack.Children[replacementIndex];

                    infoCommentByTaskStack.Children.Remove(commentContainerToRemove);
                    commentInfoByTaskViews.Remove(commentToRemove);
                    commentInfoContainerByTask.Remove(commentInfoContainer);
                }

            }

            //Add CommentInfo 
            foreach (TaskContainerViewModel taskContainer in taskContainerListToAdd)
            {
                // The new view is tagged with the task's VirtualIdentifier, the same key the
                // container gets below, so later passes can match the two.
                CommentInfoView commentTask = new CommentInfoView(DayDetailObvaDex.CurrentDesignStyleList, eventsByDay.SpeechToText)
                { TaskContainerIdentifier = taskContainer.VirtualIdentifier };


                string taskText = "";

                if (taskContainer.SelectedTask > -1)
                {
                    taskText = taskContainer.Tasks[taskContainer.SelectedTask].ProjectTaskName;
                }


                InfoCommentContainer mInfoComment = null;
                ProjectTaskContainer mProjectTask = null;

                //When TaskContainer already exists, try to fetch related CommentInfo already stored in DB
                if (selectedEvent != null && selectedEvent.ProjectTasks != null && taskContainer.ProjectTask != null)
                {
                    // A stored comment is reused only when the selected event already holds a
                    // project task with the same ProjectTaskId.
                    mProjectTask = selectedEvent.ProjectTasks.FirstOrDefault(pt => pt.ProjectTaskId == taskContainer.ProjectTask.ProjectTaskId);
                }
                if (mProjectTask != null) mInfoComment = mProjectTask.CommentInfo;



                // The panel is shown when the comment feature is active. When it is not, the panel
                // is shown only if the stored comment has text or at least one picture, so saved
                // content stays visible.
                bool displayCommentInfo = eventsByDay.CommentInfoActive;

                if (!displayCommentInfo)
                {
                    if (mProjectTask != null && mProjectTask.CommentInfo != null)
                    {
                        if (!string.IsNullOrEmpty(mProjectTask.CommentInfo.Comment) || mProjectTask.CommentInfo.PictureLinks.Count > 0)
                        {
                            displayCommentInfo = true;
                        }
                    }
                }


                if (displayCommentInfo)
                {

                    // The stack child, the view and then the container are each appended at the
                    // end, which keeps their indices equal.
                    infoCommentByTaskStack.Children.Add(commentTask.BuildView());
                    commentInfoByTaskViews.Add(commentTask);

                    // When nothing is stored, a new empty InfoCommentContainer backs the panel.
                    CommentInfoContainerNotify commentInfoContainerTask = new CommentInfoContainerNotify(mInfoComment != null ? mInfoComment : new InfoCommentContainer(), viewInstance)
                    {
                        TaskContainerIdentifier = taskContainer.VirtualIdentifier,
                        Label = string.Format(eventsByDay.CommentInfoTaskLabel, taskText),
                        StatesBgColor = eventsByDay.StatesBgColor,
                        StatesPictures = eventsByDay.StatesPictures,
                        //since the day of each work time item is not saved into work time day container, we pass this info when this comment info is created
                        ByDayForValidation = this.byDayValidationByPm || this.byDayValidationBySup
                    };

                    commentInfoContainerByTask.Add(commentInfoContainerTask);
                    commentTask.DisplayContent(commentInfoContainerTask);
                }
            }
        }

        /// <summary>
        /// Shows the absence form and hides the project, pause, expense, task and travel time
        /// parts. It relabels the general comment for absences and removes all task comment panels.
        /// </summary>
        private void ReplaceWorkTimeByAbsence()
        {
            this.currentEventKind = EventKind.Absence;

            this.projectGrid.IsVisible = false;
            this.absenceGrid.IsVisible = true;
            this.pauseGrid.IsVisible = false;
            this.expenseGrid.IsVisible = false;

            if (this.taskGridContainer != null)
            {
                this.taskGridContainer.IsVisible = false;
            }

            this.travelTimeGrid.IsVisible = false;

            absenceButton.Button.BackgroundColor = selectionColor;
            workTimeButton.Button.BackgroundColor = deselectionColor;

            // absenceGrid was made visible just above, so this expression keeps the project grid
            // hidden.
            projectGrid.IsVisible = !pauseSwitch.IsToggled && !absenceGrid.IsVisible;

            // The full-day option is offered only when creating a new event, and only if a new
            // full-day event is allowed.
            this.allDayGrid.IsVisible = selectedEvent == null && eventsByDay.NewEventFullDayAllowed;

            if (this.commentInfoView != null)
            {
                this.commentInfoContainer.Label = eventsByDay.CommentInfoAbsenceLabel;
                this.commentInfoView.RefreshLabel(commentInfoContainer);
            }

            if (this.infoCommentByTaskStack != null)
            {
                this.infoCommentByTaskStack.IsVisible = false;
            }

            if (this.commentInfoContainerByTask != null)
            {
                // Removals below change commentInfoContainerByTask, so the loop enumerates a copy
                // instead.
                List<CommentInfoContainerNotify> tmp = new List<CommentInfoContainerNotify>();
                tmp.AddRange(commentInfoContainerByTask);

                foreach (CommentInfoContainerNotify commentInfoContainer in tmp)
                {
                    // Each container's current index is looked up again, as in
                    // RefreshInfoCommentForTasks, so the view and the stack child at that position
                    // are removed with it.
                    int replacementIndex = commentInfoContainerByTask.IndexOf(commentInfoContainer);
                    if (replacementIndex > -1)
                    {
                        CommentInfoView commentToRemove = commentInfoByTaskViews[replacementIndex];
                        View commentContainerToRemove = infoCommentByTaskStack.Children[replacementIndex];

                        infoCommentByTaskStack.Children.Remove(commentContainerToRemove);
                        commentInfoByTaskViews.Remove(commentToRemove);
                        commentInfoContainerByTask.Remove(commentInfoContainer);
                    }
                }

            }

            DisplayOrHideBonusDefinitionPicker();


        }

        /// <summary>
        /// Shows the work-time form again and sets each part's visibility from the pause switch and
        /// the event settings. It relabels the general comment, shows the task comment stack again
        /// and rebuilds its panels.
        /// </summary>
        private void ReplaceAbsenceByWorkTime()
        {
            this.currentEventKind = EventKind.WorkTime;

            this.projectGrid.IsVisible = true;
            this.absenceGrid.IsVisible = false;
            this.pauseGrid.IsVisible = true;
            this.expenseGrid.IsVisible = true;

            if (this.taskGridContainer != null)
            {
                // The task grid stays hidden until a project is chosen, and also while the pause
                // switch is on.
                if (selectedProject == null)
                {
                    this.taskGridContainer.IsVisible = false;
                }
                else
                {
                    this.taskGridContainer.IsVisible = !pauseSwitch.IsToggled;
                }
            }
            // Travel time is shown only outside a pause, and only when it is both active and
            // linked to work time.
            this.travelTimeGrid.IsVisible = !pauseSwitch.IsToggled && eventsByDay.TravelTimeActive &&
                eventsByDay.TravelTimeLinkedToWorkTime;

            absenceButton.Button.BackgroundColor = deselectionColor;
            workTimeButton.Button.BackgroundColor = selectionColor;

            projectGrid.IsVisible = !pauseSwitch.IsToggled;

            // The full-day option needs a new event, no pause and the setting that allows it.
            this.allDayGrid.IsVisible = selectedEvent == null && (!pauseSwitch.IsToggled && eventsByDay.NewEventFullDayAllowed);



            if (this.commentInfoView != null)
            {
                this.commentInfoContainer.Label = eventsByDay.CommentInfoWorkTimeLabel;
                this.commentInfoView.RefreshLabel(commentInfoContainer);
            }

            if (this.infoCommentByTaskStack != null)
            {
                this.infoCommentByTaskStack.IsVisible = true;
            }


            // The task panels were removed when switching to absence, so they are built again from
            // the current taskList.
            RefreshInfoCommentForTasks();

            DisplayOrHideBonusDefinitionPicker();
        }

        /// <summary>
        /// Builds the multiples 0, p, 2p and so on, while the count is at most 60/p. It then
        /// returns the multiple nearest to minutesToRound. With p = 15 the multiples are 0, 15, 30,
        /// 45 and 60. Input 22 gives 15 (a difference of 7 against 8), and 23 gives 30. Because the
        /// comparison is strict, a tie goes to the lower multiple: with p = 10, input 5 gives 0.
        /// The result can be 60. A precision of 0 divides by zero.
        /// </summary>
        public int GetRoundedMinutes(int minutesToRound, int minutePrecision)
        {

            List<int> multiples = new List<int>();

            int mVal = 0;

            while (multiples.Count <= 60 / minutePrecision)
            {
                multiples.Add(mVal);
                mVal = mVal + minutePrecision;
            }


            double maxDiff = 9999;
            int minMinutes = 0;

            for (int i = 0; i < multiples.Count; i++)
            {
                double tDiff = Math.Abs(minutesToRound - multiples[i]);
                // The first multiple with the smallest difference is kept; maxDiff starts above
                // any difference that can arise for minutes within an hour.
                if (tDiff < maxDiff)
                {
                    maxDiff = tDiff;
                    minMinutes = multiples[i];
                }
            }

            return minMinutes;
        }

        /// <summary>
        /// Fills absencesList with the absences that can be chosen. The absence already set on the
        /// event is always included, even if it is inactive. Any other absence must be active. When
        /// a department is selected, the absence must also list that department, unless it lists no
        /// departments at all. ValidateBeforeSending maps the picker position back to a key of
        /// absencesList, so the order of entries here matters.
        /// </summary>
        private void BuildAbsenceList()
        {

            foreach (AbsenceContainer absence in eventsByDay.Absences)
            {
                bool absenceValid = false;
                if (selectedEvent != null && selectedEvent.SelectedAbsence != null
                    && absence.Id == selectedEvent.SelectedAbsence.Id)
                {
                    absenceValid = true;
                }
                else
                {
                    if (absence.IsActive)
                    {
                        if (eventsByDay.SelectedDepartmentId.HasValue)
                        {
                            if (absence.DepartmentIds != null && absence.DepartmentIds.Count > 0)
                            {
                                absenceValid = absence.DepartmentIds.Contains(eventsByDay.SelectedDepartmentId.Value);
                            }
                            else
                            {
                                absenceValid = true;
                            }
                        }
                        else
                        {
                            absenceValid = true;
                        }
                    }
                }

                if (absenceValid)
                {
                    absencesList.Add(absence.Id, absence.Label);
                }

            }
        }

        /// <summary>
        /// Fills projectsList. It starts with a placeholder (id -1, shown with the project label).
        /// Without free selection, only planned projects and the event's current project are
        /// listed. With free selection, the other projects follow after an "other" separator, which
        /// also has id -1.
        /// </summary>
        private void BuildProjectList()
        {

            int positionIndex = 0;

            Color projecListBgColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.BackgroundColor);

            Color labelTextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor);
            // Value text uses the same ItemTitleTextColor as the label text.
            Color valueTextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor);
            Color searchBoxBgColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.BackgroundColor);

            projectsList.Add(new PickerItem(-1, eventsByDay.ProjectLabel, null, positionIndex++, projecListBgColor,
                labelTextColor, valueTextColor, searchBoxBgColor));

            if (!eventsByDay.FreeProjectSelection)
            {
                foreach (ProjectContainer project in eventsByDay.Projects)
                {
                    if (project.IsPlanned || (selectedEvent != null && selectedEvent.SelectedProject != null
                        && selectedEvent.SelectedProject.Id == project.Id))
                    {
                        projectsList.Add(new PickerItem(project.Id, project.Label, project.Search, positionIndex++,
                            projecListBgColor, labelTextColor, valueTextColor, searchBoxBgColor));
                    }
                }
            }
            else
            {
                List<PickerItem> unplannedProjectsList = new List<PickerItem>();
                foreach (ProjectContainer project in eventsByDay.Projects)
                {

                    bool projectSelected = selectedEvent != null && selectedEvent.SelectedProject != null
                            && selectedEvent.SelectedProject.Id == project.Id;

                    if (project.IsPlanned || projectSelected)
                    {
                        projectsList.Add(new PickerItem(project.Id, project.Label, project.Search, positionIndex++,
                            projecListBgColor, labelTextColor, valueTextColor, searchBoxBgColor));
                    }
                    else
                    {
                        // positionIndex also advances for these items, which leaves gaps in the
                        // positions. The renumbering below closes those gaps.
                        unplannedProjectsList.Add(new PickerItem(project.Id, project.Label, project.Search, positionIndex++,
                            projecListBgColor, labelTextColor, valueTextColor, searchBoxBgColor));
                    }
                }

                if (unplannedProjectsList.Count > 0)
                {
                    if (projectsList.Count > 0)
                    {
                        projectsList.Add(new PickerItem(-1, SpecificResourcesAccessor.GetString("other"), null, positionIndex++, projecListBgColor,
                            labelTextColor, valueTextColor, searchBoxBgColor));
                    }

                    foreach (var unplannedProject in unplannedProjectsList)
                    {
                        projectsList.Add(new PickerItem(unplannedProject.ItemId, unplannedProject.ItemText, unplannedProject.SearchText, positionIndex++,
                            projecListBgColor, labelTextColor, valueTextColor, searchBoxBgColor));
                    }
                }

                // The positions are made consecutive again. For example, with planned A, unplanned
                // B and planned C, the list is placeholder 0, A 1, C 3, separator 4, B 5. After
                // renumbering it runs from 0 to 4.
                positionIndex = 0;
                foreach (PickerItem item in projectsList)
                {
                    item.Position = positionIndex++;
                }
            }
        }

        private void BuildBonusDefinitionList()
        {
            // Clearing first keeps repeated calls from adding the same entries twice.
            bonusDefinitionsList.Clear();

            if (eventsByDay.BonusDefinitions != null)
            {
                foreach (BonusDefinitionContainer bonusDefinition in eventsByDay.BonusDefinitions)
                {
                    // Each entry is keyed by BonusTimeId and shows BonusTimeName.
                    bonusDefinitionsList.Add(bonusDefinition.BonusTimeId, bonusDefinition.BonusTimeName);
                }
            }
        }

        /// <summary>
        /// Shows an alert and returns false when a required selection is missing; otherwise it
        /// returns true. In work-time mode a project is needed unless the pause switch is on,
        /// project management is off, or an empty selection is allowed. The placeholder and the
        /// "other" separator both have id -1, so they count as no selection. In absence mode an
        /// absence must be picked.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> ValidateBeforeSending()
        {
            int valueId = -1;

            if (currentEventKind == EventKind.WorkTime)
            {
                // WORK TIME ITEM
                if (this.selectedProject == null || this.selectedProject.ItemId == -1)
                {
                    // NO PROJECT SELECTED
                    if (!pauseSwitch.IsToggled && !eventsByDay.NoProjectManagement &&
                        !eventsByDay.EmptyProjectSelectionAllowed)
                    {
                        // MANADATORY PROJECT SELECTION
                        await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
                            string.Format(SpecificResourcesAccessor.GetString("selectTaskOrAbsence"),
                            this.eventsByDay.ProjectLabel), GlobalResources.Ok);
                        return false;
                    }
                }
            }

            if (currentEventKind == EventKind.Absence)
            {
                if (absencePicker.SelectedIndex != -1)
                {
                    // The picker index is turned into an id by taking the key at the same position
                    // in absencesList. This relies on the picker listing absences in that same key
                    // order.
                    valueId = absencesList.Keys.Cast<int>().ToList()[absencePicker.SelectedIndex];
                }

                if (valueId == -1)
                {
                    // NO ABSENCE SELECTED
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
                        string.Format(SpecificResourcesAccessor.GetString("selectTaskOrAbsence"),
                        this.eventsByDay.ProjectLabel), GlobalResources.Ok);
                    // Both alerts show the same message, formatted with the project label.
                    return false;
                }
            }

            return true;
        }
    }
}
