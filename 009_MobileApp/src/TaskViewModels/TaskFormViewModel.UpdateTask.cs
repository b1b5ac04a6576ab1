/*
 * Handles the update actions of the task form: saving an edited subtask, toggling whether a
 * subtask or a task is finished, and saving an edited task either on its own or across its
 * recurrence series. Each path gets a token from GetToken, builds a request, sends it through a
 * UnitOfWork repository, and compares the first item of the response with
 * APIResponseCodeType.Successful before showing a success or danger toast. IsBusy stops re-entry
 * into the subtask and finish-state paths and is cleared on each of their return paths. After a
 * task is saved, events sent through EventAggregator swap the old task for a rebuilt copy in other
 * screens.
 */
using Acr.UserDialogs;
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Enums;
using Application.MobileApp.Events;
using Application.MobileApp.Interfaces.Repositories;
using Application.MobileApp.Interfaces.Services;
using Application.Shared;
using Application.Shared.Extensions;
using Application.Shared.SubtaskRequests;
using Application.Shared.TaskRequests;
using Domain.Enums;
using Microsoft.AppCenter.Analytics;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UpdateTaskRequest = Application.Shared.TaskRequests.UpdateTaskRequest;

namespace MobileApp.TaskViewModels
{
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware
    {
        /// <summary>
        /// Saves a subtask's edited fields. The busy flag and the subtask's own activity indicator
        /// are raised together and lowered together on each outcome: invalid input, failed request
        /// or success.
        /// </summary>
        private async Task UpdateTheSubtaskAsync(SubtaskDTO subtask)
        {
            if (IsBusy)
            {
                return;
            }
            else
            {
                IsBusy = true;
                subtask.SetPrincipalActivityIndicatorVisibility(true);

                // Validation runs after both flags are raised, so this branch must lower them
                // before returning, or later actions would stay blocked.
                if (!IsValidSubtask(subtask))
                {
                    IsBusy = false;
                    subtask.SetPrincipalActivityIndicatorVisibility(false);
                    return;
                }

                var token = await GetToken().ConfigureAwait(true);

                // The request pairs the subtask with SelectedTask.Id, so SelectedTask must be set
                // before this runs.
                var request = new UpdateSubtaskRequest(subtask.Deadline, subtask.Description, subtask.Id, subtask.StartDate, SelectedTask.Id, subtask.Title);
                var response = await UnitOfWork.SubtaskRepository.UpdateAsync(request, token).ConfigureAwait(true);
                if (!response.Item1.Equals(APIResponseCodeType.Successful))
                {
                    IsBusy = false;
                    subtask.SetPrincipalActivityIndicatorVisibility(false);
                    ToastMessage = "Por el momento no es posible actualizar la subtarea";
                    ShowDangerToast();
                    return;
                }

                IsBusy = false;
                subtask.SetPrincipalActivityIndicatorVisibility(false);
                ToastMessage = "Subtarea actualizada correctamente";
                ShowSuccessToast();
            }
        }

        /// <summary>
        /// The request carries only the subtask id. The local FinishDate changes only after the
        /// server reports success, so a failed call leaves the screen unchanged.
        /// </summary>
        private async Task UpdateSubtaskIsFinishedStateAsync(SubtaskDTO subtask)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            var token = await GetToken().ConfigureAwait(true);

            var request = new UpdateFinishDateInSubtaskRequest(subtask.Id);
            var response = await UnitOfWork.SubtaskRepository.UpdateFinishDateAsync(request, token).ConfigureAwait(true);
            if (!response.Item1.Equals(APIResponseCodeType.Successful))
            {
                IsBusy = false;
                ToastMessage = "Por el momento no es posible actualizar el estado de la subtarea";
                ShowDangerToast();
                return;
            }

            // The local value flips to match the server toggle. A subtask with a FinishDate
            // becomes unfinished (null), and one without it gets the current local time. Refresh
            // then updates its display.
            subtask.FinishDate = subtask.FinishDate.HasValue ? (DateTime?)null : DateTime.Now;
            subtask.Refresh();
            IsBusy = false;
            ToastMessage = "Subtarea actualizada correctamente";
            ShowSuccessToast();
        }

        private async Task UpdateIsFinishedStateAsync()
        {
            if (IsBusy)
            {
                return;
            }
            else
            {
                // IsFinished flips before the edit-view check. In a creation form the change stays
                // local, and no busy flag is set on that path.
                IsFinished = !IsFinished;

                if (!IsEditView)
                {
                    return;
                }

                IsBusy = true;

                var token = await GetToken().ConfigureAwait(true);

                var request = new UpdateFinishDateInTaskRequest(SelectedTask.Id);
                var response = await UnitOfWork.TaskRepository.UpdateFinishDateAsync(request, token).ConfigureAwait(true);
                if (!response.Item1.Equals(APIResponseCodeType.Successful))
                {
                    IsBusy = false;
                    ToastMessage = "Por el momento no es posible actualizar el estado de la tarea";
                    ShowDangerToast();
                    return;
                }

                // On success, SelectedTask is published so other pages can update it. IsBusy is
                // cleared only after navigating back, so a second toggle cannot start during
                // navigation.
                EventAggregator.GetEvent<TaskFinishDateActualizationEvent>().Publish(SelectedTask);
                ToastMessage = "Tarea actualizada";
                ShowSuccessToast();
                await NavigationService.GoBackAsync().ConfigureAwait(false);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Chooses between a series update and a single update. Both branches navigate back after
        /// saving even when the save fails, because UpdateTaskAsync shows a toast and returns
        /// instead of throwing. Other UpdateType values do nothing.
        /// </summary>
        private async Task UpdateTaskAsync(UpdateType updateType)
        {
            switch (updateType)
            {
                case UpdateType.All:
                    await UpdateRecurrencyTasksInBatchAsync().ConfigureAwait(true);
                    await NavigationService.GoBackAsync().ConfigureAwait(false);
                    break;

                case UpdateType.JustThis:
                    // If the responsable or the project changed, the recurrence is reset to the
                    // default and its time is cleared. The single edited occurrence is then saved
                    // without recurrence.
                    if (SelectedTask.ResponsableId != SelectedResponsable.Id ||
                        SelectedTask.ProjectId != SelectedSubFolder.Id)
                    {
                        SelectedRecurrence = DefaultRecurrence;
                        SelectedRecurrenceTime = null;
                    }
                    await UpdateTaskAsync().ConfigureAwait(true);
                    await NavigationService.GoBackAsync().ConfigureAwait(false);
                    break;
                default:
                    break;
            }
        }

        private async Task UpdateTaskAsync()
        {
            var token = await GetToken().ConfigureAwait(true);

            // When the first entry of DefaultProjectsId is selected, it is sent as null, meaning
            // no project. responsableUpdateStatus is true when the task is assigned to someone
            // other than the current user.
            var projectId = _selectedSubFolder.Id.Equals(DefaultProjectsId[0]) ? null : _selectedSubFolder.Id;
            var responsableUpdateStatus = !_selectedResponsable.Id.Equals(UserConfigurations.Id);

            DateTime? selectedReminderTime = SelectedReminderTime;
            // Only the request gets the UTC reminder, and a missing reminder stays null.
            // SelectedReminderTime keeps its local value, which the rebuilt copy uses.
            selectedReminderTime = selectedReminderTime.HasValue ? selectedReminderTime.GetValueOrDefault().ToUniversalTime() : new DateTime?();

            var request = new UpdateTaskRequest(_selectedDeadline, Description, SelectedTask.Id,
                responsableUpdateStatus, IsTheLast, projectId, SelectedRecurrence.Id,
                SelectedTask.RecurrenceToTaskId, selectedReminderTime, _selectedRecurrenceTime,
                _selectedResponsable.Id, _selectedStartDate, Title);

            var response = await UnitOfWork.TaskRepository.UpdateAsync(request, token).ConfigureAwait(true);
            if (!response.Item1.Equals(APIResponseCodeType.Successful))
            {
                ToastMessage = "Por el momento no es posible actualizar la tarea";
                ShowDangerToast();
                return;
            }

            // As after a creation, the pages that reload on this flag show the edited task.
            Xamarin.Essentials.Preferences.Set(nameof(IsReload), true);
            UpdateScreensDate();

            ToastMessage = "Tarea actualizada correctamente";
            ShowSuccessToast();
            // Records an editTask event whose single property maps the current user's id to their
            // full name.
            Analytics.TrackEvent("editTask", new Dictionary<string, string>() {
                {UserConfigurations.Id,UserConfigurations.FullName }
            });

            // Builds a copy of the task from the form's current state. Clone keeps the fields the
            // form does not edit.
            void UpdateScreensDate()
            {
                var projectDTO = SelectedTask.Clone();

                projectDTO.ProjectId = _selectedSubFolder.Id;
                projectDTO.PortfolioId = _selectedSubFolder.PortfolioId;
                projectDTO.UserFullName = _selectedResponsable.FullName;
                projectDTO.Deadline = _selectedDeadline;
                projectDTO.Description = Description;
                projectDTO.IsNotificationIndicatorVisible = true;
                projectDTO.ResponsableId = _selectedResponsable.Id;
                projectDTO.StartDate = _selectedStartDate;
                projectDTO.Title = Title;
                projectDTO.CommentsCount = SelectedTask.CommentsCount;
                projectDTO.SubtasksCount = SelectedTask.SubtasksCount;
                projectDTO.IsRecurrenceIconVisible = SelectedRecurrence != DefaultRecurrence;
                projectDTO.Recurrence = SelectedRecurrence;
                projectDTO.RecurrenceToTaskId = RecurrenceToTaskId;
                projectDTO.RecurrenceTime = _selectedRecurrenceTime;
                projectDTO.ReminderTime = SelectedReminderTime;
                projectDTO.IsReminderVisible = SelectedReminderTime != null;
                projectDTO.ProjectName = _selectedSubFolder.Name;
                projectDTO.ProjectId = _selectedSubFolder.Id;
                // projectId is null when the default project is selected. If it differs from the
                // task's old project, the portfolio name and id are taken from FolderForProjects.
                // First throws if no folder matches.
                if (SelectedTask.ProjectId != projectId)
                {
                    var folder = FolderForProjects.First((PortfolioDTO e) => e.Id.Equals(_selectedSubFolder.PortfolioId));
                    projectDTO.PortfolioName = folder.Name;
                    projectDTO.PortfolioId = folder.Id;
                }
                projectDTO.GenerateCalculatedProperties();
                projectDTO.DefineButtonVisibility();

                // The old task is removed from the listening pages first, so the addition below
                // replaces it instead of duplicating it.
                EventAggregator.GetEvent<TaskEliminationEvent>().Publish(SelectedTask);

                // Together with the next check, an addition is published whenever personal tasks
                // are hidden, or when they are shown and the task still belongs to the current
                // user. A task reassigned to someone else while personal tasks are shown is only
                // removed.
                if (!responsableUpdateStatus && _isPersonalTasksVisible)
                {
                    EventAggregator.GetEvent<TaskAdditionEvent>().Publish(projectDTO);
                }

                if (responsableUpdateStatus && !_isPersonalTasksVisible || !responsableUpdateStatus && !_isPersonalTasksVisible)
                {
                    EventAggregator.GetEvent<TaskAdditionEvent>().Publish(projectDTO);
                }

                // SelectedTask becomes the rebuilt copy, so later checks and edits compare against
                // the saved state.
                SelectedTask = projectDTO;
            }
        }
    }
}
