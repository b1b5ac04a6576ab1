/*
 * Gathers the edited state of a work-time or absence entry from the page's controls and fields
 * into a WorkTimeModifyRequest, sends it through a CallerWaiting queued on pageBase when the
 * device is online, and reacts to the call's outcome. PrepareForSending must run before
 * SendModifiedEvent, because SendModifiedEvent writes into the modifiedEvent that
 * PrepareForSending builds. The request covers times, expenses with changed pictures, team
 * employees, comment info, bonus, absence and project tasks. Project tasks are sent as Add, Edit
 * or Delete actions, found by comparing the saved event's tasks with the rows being edited.
 * CallResultOk pops the page when the response has no errors or warnings; otherwise it drops the
 * employees the server reports as done from selectedOtherEmployees.
 */
namespace MobileApp.Specific.Ui.ObvaDex
{
    using WelvaVan.DataObjects;
    using WelvaVan.DataObjects.Business;
    using WelvaVan.DataObjects.Business.Containers;
    using Diacritics.Extensions;
    using MobileApp.Helpers;
    using MobileApp.Logic.Service;
    using MobileApp.Resources;
    using MobileApp.Specific.Logic.ObvaDex;
    using MobileApp.Specific.Ui.ObvaDex.Cell;
    using MobileApp.Ui;
    using MobileApp.Ui.Container;
    using MobileApp.Ui.DefaultView;
    using MobileApp.Ui.Extension;
    using MobileApp.Ui.Helper;
    using MvvmHelpers;
    using Plugin.Connectivity;
    using Syncfusion.SfPicker.XForms;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public partial class EventDetailObvaDex : MobileApp.Ui.Extension.ContentPageExtended, MobileApp.Logic.Service.IApiCallerDone
    {
        #region Fields
        private partial class PickerCustomView : ContentView
        {
            private PickerItem pickerItem;
        }
        #endregion
        #region Functions

        /// <summary>
        /// Builds new modifiedExpenses and modifiedEvent objects on each call, so the result of an
        /// earlier call is thrown away. Values are read straight from the pickers and switches, so
        /// the request reflects what the controls show at the moment of the call.
        /// </summary>
        private void PrepareForSending()
        {
            this.modifiedExpenses = new List<ExpenseModifyContainer>();
            foreach (ExpenseContainerNotify expense in this.expenseList)
            {
                // Inverts the flag on every call rather than setting a fixed value, so its value
                // alternates between successive calls.
                expense.ForceRefresh = !expense.ForceRefresh;
                List<WelvaVan.DataObjects.Business.Containers.PictureModifyContainer> pictures = new List<WelvaVan.DataObjects.Business.Containers.PictureModifyContainer>();
                // Only pictures flagged IsModified are sent; an Id of -1 is sent as a null
                // PictureId and any other Id is sent unchanged.
                foreach (var photo in expense.PictureLinks.Where(p => p.IsModified))
                {
                    pictures.Add(new WelvaVan.DataObjects.Business.Containers.PictureModifyContainer
                    {
                        PictureId = photo.Id == -1 ? (int?)null : photo.Id,
                        NewPicture = photo.PictureLink
                    });
                }
                // Every expense in expenseList is added, even one with no changed pictures, in
                // which case Pictures is an empty list.
                this.modifiedExpenses.Add(new ExpenseModifyContainer { ExpenseId = expense.ExpenseId, CatalogId = expense.CatalogId, IsChecked = expense.IsChecked, Quantity = expense.Quantity, Remark = expense.Remark, Pictures = pictures });
            }
            // FromDate and ToDate join the selected day's date with each picker's hours, minutes
            // and seconds. WorkTimeKind is 1 when the pause switch is on and 0 otherwise. Travel
            // time is rounded to whole minutes, e.g. a picker time of 01:30:40 gives 90.67
            // minutes, sent as 91.
            this.modifiedEvent = new WorkTimeModifyRequest {
                EmployeeUser = Settings.Account.Email,
                Year = this.selectedYear,
                Month = this.selectedMonth,
                Day = this.selectedDay,
                WorkTimeKind = this.pauseSwitch.IsToggled ? 1 : 0,
                FromDate = new DateTime(this.selectedDayTime.Year, this.selectedDayTime.Month, this.selectedDayTime.Day, this.startTimePicker.Time.Hours, this.startTimePicker.Time.Minutes, this.startTimePicker.Time.Seconds),
                ToDate = new DateTime(this.selectedDayTime.Year, this.selectedDayTime.Month, this.selectedDayTime.Day, this.endTimePicker.Time.Hours, this.endTimePicker.Time.Minutes, this.endTimePicker.Time.Seconds),
                IsFullDay = this.allDaySwitch.IsToggled,
                Expenses = this.modifiedExpenses,
                SelectedDepartmentId = this.eventsByDay?.SelectedDepartmentId,
                TravelTimeInMinutes = travelTimePicker == null ? 0 : (int)Math.Round(this.travelTimePicker.Time.TotalMinutes),
                IsToday = this.eventsByDay.IsToday
            };

            // Handles an entry that passes midnight: start 22:00 and end 02:00 moves ToDate to the
            // next day. Equal times keep both dates on the same day.
            if (this.endTimePicker.Time < this.startTimePicker.Time)
            {
                this.modifiedEvent.ToDate = this.modifiedEvent.ToDate.AddDays(1);
            }

            // An explicit team selection takes precedence and is copied into a new list, so later
            // removals from selectedOtherEmployees in CallResultOk do not change this request.
            // Otherwise the context's current employee is used unless it is -1; if neither
            // applies, this method leaves TeamEmployees as it is.
            if (selectedOtherEmployees != null && selectedOtherEmployees.Count > 0)
            {
                List<int> teamEmployeeList = new List<int>();
                teamEmployeeList.AddRange(selectedOtherEmployees);
                this.modifiedEvent.TeamEmployees = teamEmployeeList;
            }
            else if (EmployeeContextObvaDex.EmployeeContextCurrentEmployee != -1)
            {
                this.modifiedEvent.TeamEmployees = new List<int>();
                this.modifiedEvent.TeamEmployees.Add(EmployeeContextObvaDex.EmployeeContextCurrentEmployee);
            }

            if (this.commentInfoView != null)
            {
                // ReadContent is called before Comment, WorkTimeId and ProjectTaskId are copied
                // from commentInfoContainer. Moving the copy above it would send the container's
                // values as they were before this call.
                this.commentInfoView.ReadContent();

                this.modifiedEvent.CommentInfo = new WelvaVan.DataObjects.Business.Containers.CommentInfoModifyContainer
                {
                    Comment = this.commentInfoContainer.Comment,
                    WorkTimeId = this.commentInfoContainer.WorkTimeId,
                    ProjectTaskId = this.commentInfoContainer.ProjectTaskId,
                };

                IList<WelvaVan.DataObjects.Business.Containers.PictureModifyContainer> pictures = new List<WelvaVan.DataObjects.Business.Containers.PictureModifyContainer>();
                foreach (var photo in this.commentInfoContainer.PictureLinks.Where(p => p.IsModified))
                {
                    pictures.Add(new WelvaVan.DataObjects.Business.Containers.PictureModifyContainer
                    {
                        PictureId = photo.Id == -1 ? (int?)null : photo.Id,
                        NewPicture = photo.PictureLink
                    });
                }

                this.modifiedEvent.CommentInfo.Pictures = pictures;
            }

            // Stays -1 and is never written to the request unless the absence picker has a valid
            // index, so SelectedAbsenceId is only set for a real selection.
            int? selectedAbsenceId = -1;
            // Cleared first so no bonus is sent unless the bonus picker check below succeeds.
            this.modifiedEvent.BonusDefinition = null;
            // A project is sent only for work time that is not a break and only when one is
            // chosen.
            if (this.currentEventKind == EventKind.WorkTime && this.modifiedEvent.WorkTimeKind != (int)WelvaVan.DataObjects.Enums.WorkTimeKindEnum.Break && this.selectedProject != null)
            {
                this.modifiedEvent.SelectedProjectId = this.selectedProject.ItemId;
            }

            // The picker index is used as a position in the key list, so picker items must be in
            // the same order as the dictionary's keys. For example, keys {7, 3, 12} with
            // SelectedIndex 1 give BonusDefinition 3. The bounds check excludes -1 (no selection)
            // and indexes past the last key.
            List<int> keyList = this.bonusDefinitionsList.Keys.Cast<int>().ToList();
            if (this.bonusDefinitionPicker.IsVisible && this.bonusDefinitionPicker.SelectedIndex >= 0 && keyList.Count > this.bonusDefinitionPicker.SelectedIndex)
            {
                var selectedBonusDefinitionId = keyList[this.bonusDefinitionPicker.SelectedIndex];
                this.modifiedEvent.BonusDefinition = selectedBonusDefinitionId;
            }

            if (this.currentEventKind == EventKind.Absence)
            {
                // Same index-to-key mapping as for bonuses, applied to absencesList and the
                // absence picker.
                keyList = this.absencesList.Keys.Cast<int>().ToList();
                if (this.absencePicker.SelectedIndex >= 0 && keyList.Count > this.absencePicker.SelectedIndex)
                {
                    selectedAbsenceId = keyList[this.absencePicker.SelectedIndex];
                    this.modifiedEvent.SelectedAbsenceId = selectedAbsenceId;
                }
            }

            if (this.selectedEvent != null)
            {
                // Set only when an existing event is being edited; for a new event WorkTimeId is
                // left unset.
                this.modifiedEvent.WorkTimeId = this.selectedEvent.Id;
            }

            // Task actions are built only when tasks are enabled for the day and the entry is work
            // time that is not a break.
            if (this.eventsByDay.ProjectTasksActive && this.currentEventKind == EventKind.WorkTime && this.modifiedEvent.WorkTimeKind != (int)WelvaVan.DataObjects.Enums.WorkTimeKindEnum.Break)
            {
                this.modifiedEvent.ProjectTasks = new List<ProjectTaskModifyContainer>();

                if (this.selectedEvent != null && this.selectedEvent.ProjectTasks != null)
                {
                    // A saved task whose ProjectTaskId no longer appears in any row of taskList is
                    // sent as a Delete. A free task, one whose catalog id is null or negative,
                    // also carries its name and code. If taskList is null, no Delete is produced
                    // in this loop.
                    foreach (var currentTask in this.selectedEvent.ProjectTasks)
                    {
                        if (this.taskList != null && this.taskList.Where(t => t.ProjectTask != null && t.ProjectTask.ProjectTaskId == currentTask.ProjectTaskId).Count() == 0)
                        {
                            var modifiedTask = new ProjectTaskModifyContainer
                            {
                                ProjectTaskId = currentTask.ProjectTaskId,
                                ProjectTaskCatalogId = currentTask.ProjectTaskCatalogId,
                                Action = (int)WelvaVan.DataObjects.Enums.ActionType.Delete,
                            };

                            if (!currentTask.ProjectTaskCatalogId.HasValue || currentTask.ProjectTaskCatalogId < 0)
                            {
                                modifiedTask.FreeProjectTask = currentTask.ProjectTaskName;
                                modifiedTask.FreeProjectCode = currentTask.ProjectTaskCode;
                            }

                            this.modifiedEvent.ProjectTasks.Add(modifiedTask);
                        }
                    }
                }

                if (this.taskList != null)
                {
                    foreach (var newTask in this.taskList)
                    {
                        ProjectTaskModifyContainer modifiedTask = null;

                        if (this.selectedEvent != null && this.selectedEvent.ProjectTasks != null)
                        {
                            // Rows whose ProjectTask is null never match a saved task, so they can
                            // only become Add actions below.
                            var dbTask = this.selectedEvent.ProjectTasks.Where(t => newTask.ProjectTask != null && t.ProjectTaskId == newTask.ProjectTask.ProjectTaskId).FirstOrDefault();
                            if (dbTask != null)
                            {
                                if (newTask.SelectedTask < 0 || newTask.Time.TotalMinutes == 0 || this.selectedProject == null)
                                {
                                    // Multiple cases:
                                    // 1. Event is stored and modified: we need to delete the tasks
                                    // 2. Event is newly created: no task needed, and will not be passed to the API caller.
                                    modifiedTask = new ProjectTaskModifyContainer { ProjectTaskId = dbTask.ProjectTaskId, DurationInMinutes = (int)Math.Round(newTask.Time.TotalMinutes), Action = (int)WelvaVan.DataObjects.Enums.ActionType.Delete };
                                }
                                else
                                {
                                    // The saved task is kept and updated with the row's rounded
                                    // duration.
                                    modifiedTask = new ProjectTaskModifyContainer { ProjectTaskId = dbTask.ProjectTaskId, DurationInMinutes = (int)Math.Round(newTask.Time.TotalMinutes), Action = (int)WelvaVan.DataObjects.Enums.ActionType.Edit };
                                }
                            }
                        }

                        // A row with no saved counterpart is skipped when no task is chosen or its
                        // duration is zero; otherwise it becomes an Add. Math.Round rounds halves
                        // to even, so 44.5 minutes is sent as 44 and 45.5 as 46.
                        if (modifiedTask == null)
                        {
                            if (newTask.SelectedTask < 0 || newTask.Time.TotalMinutes == 0)
                            {
                                continue;
                            }

                            modifiedTask = new ProjectTaskModifyContainer { DurationInMinutes = (int)Math.Round(newTask.Time.TotalMinutes), Action = (int)WelvaVan.DataObjects.Enums.ActionType.Add };
                        }

                        // Applies to Add, Edit and Delete rows alike. A non-negative catalog id
                        // marks a catalog task; any other value makes it a free task using the
                        // row's NewTaskName and NewTaskCode.
                        if (newTask.SelectedTask >= 0)
                        {
                            // The value of ProjectTaskCatalogId is not always the same as the selected index. We get it from the list containing
                            // the projectTask items.
                            ProjectTaskContainer catalogTaskContainer = newTask.Tasks[newTask.SelectedTask];
                            if (catalogTaskContainer.ProjectTaskCatalogId.HasValue && catalogTaskContainer.ProjectTaskCatalogId >= 0) 
                            { 
                                 modifiedTask.ProjectTaskCatalogId = catalogTaskContainer.ProjectTaskCatalogId.Value;
                            }
                            else
                            {
                                modifiedTask.FreeProjectTask = newTask.NewTaskName;
                                modifiedTask.FreeProjectCode = newTask.NewTaskCode;
                            }
                        }

                        // Find comment info for task (currentEventKind == EventKind.WorkTime).
                        if (this.eventsByDay.CommentInfoActive)
                        {
                            // The comment container is matched to the row by VirtualIdentifier.
                            // Its index is then used in commentInfoByTaskViews, so both lists must
                            // have the same length and order.
                            CommentInfoContainerNotify commentInfoContainerForTask = this.commentInfoContainerByTask.FirstOrDefault(c => c.TaskContainerIdentifier == newTask.VirtualIdentifier);
                            if (commentInfoContainerForTask != null)
                            {
                                modifiedTask.CommentInfo = new WelvaVan.DataObjects.Business.Containers.CommentInfoModifyContainer
                                {
                                    WorkTimeId = commentInfoContainerForTask.WorkTimeId,
                                    ProjectTaskId = commentInfoContainerForTask.ProjectTaskId,
                                    Comment = commentInfoContainerForTask.Comment,
                                };
                                int taskIndex = this.commentInfoContainerByTask.IndexOf(commentInfoContainerForTask);
                                if (taskIndex > -1)
                                {
                                    this.commentInfoByTaskViews[taskIndex].ReadContent();
                                    // Comment is copied again after ReadContent so the request
                                    // carries the container's value as it stands after that call.
                                    modifiedTask.CommentInfo.Comment = commentInfoContainerForTask.Comment;

                                    IList<WelvaVan.DataObjects.Business.Containers.PictureModifyContainer> pictures = new List<WelvaVan.DataObjects.Business.Containers.PictureModifyContainer>();
                                    foreach (var photo in commentInfoContainerForTask.PictureLinks.Where(p => p.IsModified))
                                    {
                                        pictures.Add(new WelvaVan.DataObjects.Business.Containers.PictureModifyContainer
                                        {
                                            PictureId = photo.Id == -1 ? (int?)null : photo.Id,
                                            NewPicture = photo.PictureLink
                                        });
                                    }

                                    modifiedTask.CommentInfo.Pictures = pictures;
                                }
                            }
                        }

                        // Every row that was not skipped is added, including Delete rows for tasks
                        // whose selection or duration was cleared.
                        this.modifiedEvent.ProjectTasks.Add(modifiedTask);
                    }
                }
            }
            else if (!this.eventsByDay.ProjectTasksActive || currentEventKind == EventKind.Absence || this.modifiedEvent.WorkTimeKind == (int)WelvaVan.DataObjects.Enums.WorkTimeKindEnum.Break)
            {
                // Every saved task is sent as a Delete, so turning an entry into a break or an
                // absence, or disabling tasks, removes the tasks stored with it. Free tasks again
                // carry their name and code.
                if (this.selectedEvent != null && this.selectedEvent.ProjectTasks != null)
                {
                    this.modifiedEvent.ProjectTasks = new List<ProjectTaskModifyContainer>();
                    foreach (var currentTask in this.selectedEvent.ProjectTasks)
                    {
                            var modifiedTask = new ProjectTaskModifyContainer
                            {
                                ProjectTaskId = currentTask.ProjectTaskId,
                                ProjectTaskCatalogId = currentTask.ProjectTaskCatalogId,
                                Action = (int)WelvaVan.DataObjects.Enums.ActionType.Delete,
                            };

                            if (!currentTask.ProjectTaskCatalogId.HasValue || currentTask.ProjectTaskCatalogId < 0)
                            {
                                modifiedTask.FreeProjectTask = currentTask.ProjectTaskName;
                                modifiedTask.FreeProjectCode = currentTask.ProjectTaskCode;
                            }

                            this.modifiedEvent.ProjectTasks.Add(modifiedTask);
                    }
                }
            }
        }

        /// <summary>
        /// Relies on modifiedEvent already built by PrepareForSending. Offline, only an alert is
        /// shown, nothing is queued, and ActionDelete keeps its earlier value.
        /// </summary>
        private void SendModifiedEvent(bool delete)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                this.modifiedEvent.ActionDelete = delete;
                // Sets the department again from eventsByDay, overwriting the value
                // PrepareForSending took from the same source.
                this.modifiedEvent.SelectedDepartmentId = eventsByDay.SelectedDepartmentId;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Built on the main thread with retries off and a timeout of 60. The waiting
                    // indicator is shown before the caller is queued.
                    var caller = new CallerWaiting(CallKind.ObvaDexWorkTimeModify, UiHelper.LanguageForApiCall, false, this.modifiedEvent)
                    {
                        NoRetry = true,
                        CallTimeout = 60,
                    };
                    this.pageBase.ShowWaiting();
                    await this.pageBase.EnqueueCaller(caller);
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
                });
            }
        }

        #endregion

        #region IApiCallerDone

        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // Forwards to pageBase; does nothing when pageBase is null.
            this.pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            // A null caller throws before any alert is queued or the waiting indicator is hidden.
            if (callerWaiting == null)
            {
                throw new ArgumentNullException("callerWaiting");
            }

            // The alert, the photo-grid refresh and the UploadDone broadcast with index -1 run
            // later on the main thread. Because of this, HideWaiting below runs before the user
            // dismisses the alert.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);

                // Refresh the photo grid in case of time out.
                if (ObvaDexManager.Instance().CurrentPhotoGrid != null)
                {
                    ObvaDexManager.Instance().CurrentPhotoGrid.RefreshPhotoGridLayout();
                    ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(this.viewInstance, null, ExpenseCellActionType.UploadDone, -1, null, false, null));
                }
            });

            this.pageBase?.HideWaiting();
        }

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException("callerWaiting");
            }

            // Only the work-time modify call is handled here; for any other call kind this method
            // only hides the waiting indicator.
            if (callerWaiting.CallKind == CallKind.ObvaDexWorkTimeModify)
            {
                var resultResponse = result as WorkTimeByDayResponse;
                var parameters = callerWaiting.Parameters[0] as string;
                if (resultResponse != null)
                {
                    // With no errors or warnings, the manager is told not to discard data after
                    // the pop, and the page is closed.
                    if (this.CheckIfNoWarningAndError(resultResponse))
                    {
                        ObvaDexManager.Instance().DiscardDataAfterChildPop = false;
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // In some case pop may be called twice.
                            // The following instruction avoid the case.
                            if (this.Navigation.NavigationStack.Count > 0 && this.Navigation.NavigationStack.Last().GetType() == typeof(EventDetailObvaDex))
                            {
                                await NavigationState.NavigationPage.PopAsync(false);
                            }
                        });
                    }
                    else if (resultResponse.TeamEmployeesSuccess != null && resultResponse.TeamEmployeesSuccess.Count > 0)
                    {
                        // Remove teamEmployeesSuccess from selectedOtherEmployees .
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // After a partial failure, the employees the server reports as done
                            // are removed, so a resend targets only the rest.
                            foreach (var teamEmployeeSuccess in resultResponse.TeamEmployeesSuccess)
                            {
                                this.selectedOtherEmployees.Remove(teamEmployeeSuccess);
                            }

                            if (this.selectedOtherEmployees != null && this.selectedOtherEmployees.Count > 0)
                            {
                                // The label lists the remaining employees in otherEmployeesList
                                // order, joined by ", ".
                                var teamEmployees = this.otherEmployeesList.Where(p => this.selectedOtherEmployees.Contains(p.ItemId));
                                this.otherEmployeesPickerEditor.Label.Text = string.Join(", ", teamEmployees.Select(s => s.ItemText));
                            }
                            else
                            {
                                // When no employees remain, the label falls back to the picker's
                                // placeholder text.
                                this.otherEmployeesPickerEditor.Label.Text = ObvaDexManager.PickerSelector(eventsByDay.EmployeesForEntriesLabel);
                            }
                        });
                    }
                }
            }

            this.pageBase?.HideWaiting();
        }

        #endregion

        /// <summary>
        /// This function check if there is no warning or error.
        /// If there is, this function display the warning or error.
        /// </summary>
        /// <param name="responseBase">Instance of ResponseBase</param>
        /// <returns>true if no warning or error, otherwise returns false.</returns>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            // Detect errors or warnings
            string errorsOrWarnings = string.Empty;
            // All error messages come first, then all warning messages, each followed by a
            // newline. For example, errors ["A"] and warnings ["B"] give "A\nB\n". A warning alone
            // is enough to return false, so warnings block the pop just as errors do. The alert is
            // queued, so false is returned before it is shown.
            foreach (var error in responseBase.Errors)
            {
                errorsOrWarnings += error.Message + "\n";
            }

            foreach (var warning in responseBase.Warnings)
            {
                errorsOrWarnings += warning.Message + "\n";
            }

            if (errorsOrWarnings != string.Empty)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the alternative web page if we cannot connect.
        /// </summary>
        /// <param name="callerWaiting">Instance of CallerWaiting</param>
        /// <returns>The URI alternative web page</returns>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            // Ignores callerWaiting and builds the same fixed address on every call.
            return new Uri("http://www.vendor.example/");
        }

        void SearchOtherEmployees()
        {
            #pragma warning disable CS0612
            // Reads the search entry's current text.
            string text = searchOtherEmployeeEntry.Entry.Text;
            #pragma warning restore CS0612
            // Lowercasing and then removing diacritics makes the search ignore case and accents,
            // e.g. "Ångström" becomes "angstrom". Null text is passed on as null.
            var content = text?.ToLower().RemoveDiacritics();
            this.GetSearchOtherEmployeeList(content);
        }
    }
}
