/*
 * Edits an existing task and decides how the edit applies to a recurring series. UpdateAsync is
 * the entry point and picks one of three paths. A plain task gets a single update. A task that
 * gains a recurrence is rewritten as a batch. An already recurring task opens an options popup,
 * which receives flags for which choices ("this task only" or "whole series") may be shown. The
 * batch path deletes the old series from the task lists through TaskEliminationEvent, then
 * publishes the new tasks from the server through TaskAdditionEvent.
 */
using Application.MobileApp.DTOs;
using Application.MobileApp.Enums;
using Application.MobileApp.Events;
using Application.Shared.TaskRequests;
using Application.Shared.TaskResponses;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain.Entities;
using Domain.Enums;
using System.Linq;
using Application.MobileApp.Interfaces;
using MobileApp.SharedPopupsViewModels;
using MobileApp.ViewModels;
using Prism.Navigation;
using Application.MobileApp.Configurations;
using Application.Shared.Helpers;
using Microsoft.Extensions.Configuration;

namespace MobileApp.TaskViewModels
{
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware
    {
        public async Task NavigateToTaskUpdateOptionsPopup()
        {
            // All dates on both the form and the stored task are cut to midnight first, so a time
            // of day alone never counts as a change. For example, 10:30 and 00:00 on the same day
            // compare equal after this.
            SelectedStartDate = SelectedStartDate?.Date;
            SelectedDeadline = SelectedDeadline?.Date;
            SelectedRecurrenceTime = SelectedRecurrenceTime?.Date;
            SelectedTask.StartDate = SelectedTask.StartDate?.Date;
            SelectedTask.Deadline = SelectedTask.Deadline?.Date;
            SelectedTask.RecurrenceTime = SelectedTask.RecurrenceTime?.Date;

            // Only checked for non-recurrent selections; the next flag covers the recurrent ones,
            // so at most one of the two can be true.
            bool areStartDateOrDeadlineChanged = SelectedRecurrence.Id == DefaultRecurrence.Id && (SelectedStartDate != SelectedTask.StartDate || SelectedDeadline != SelectedTask.Deadline);

            bool areRecurrenceDatesChanged = SelectedRecurrence.Id != DefaultRecurrence.Id && (SelectedStartDate != SelectedTask.StartDate || SelectedDeadline != SelectedTask.Deadline || SelectedRecurrenceTime != SelectedTask.RecurrenceTime);

            bool isThisSerieOptionVisible = true;
            bool isThisSingleOptionVisible = true;

            // A reminder change also limits the popup to the single-task option.
            if (areStartDateOrDeadlineChanged || SelectedReminderTime != SelectedTask.ReminderTime)
            {
                // El caso anterior implica la opción de "Solo esta tarea", por lo que no puedo
                // actualizar serie entera
                isThisSerieOptionVisible = false;
                isThisSingleOptionVisible = true;
            }

            // This check runs after the reminder check, so it wins. If a reminder change and a
            // recurrence date change happen together, only the series option stays visible.
            if (areRecurrenceDatesChanged)
            {
                // ¿Cambiaron las fechas de la recurrencia? entonces no puedo tener la opción de solo esta tarea
                isThisSerieOptionVisible = true;
                isThisSingleOptionVisible = false;
            }

            var navParams = new NavigationParameters
            {
                { nameof(TaskUpdateOptionsViewModel.IsThisSingleOptionVisible), isThisSingleOptionVisible },
                { nameof(TaskUpdateOptionsViewModel.IsThisSerieOptionVisible), isThisSerieOptionVisible },
            };

            // The popup reads both flags from these navigation parameter keys.
            await NavigationService.NavigateAsync("TaskUpdateOptionsPopup", navParams).ConfigureAwait(true);
        }

        // Actualización de una tarea recurrente de la serie entera
        public async Task UpdateRecurrencyTasksInBatchAsync()
        {
            // True when the stored task had no recurrence (default or null) and the form now
            // selects one. In that case there is no existing series to fetch or remove.
            bool isRecurrenceAddedToNonRecurrentTask = (SelectedTask.Recurrence == DefaultRecurrence || SelectedTask.Recurrence == null) && SelectedRecurrence != DefaultRecurrence;

            string token = await GetToken().ConfigureAwait(true);
            List<UpdateDatesOfRecurrenceTasksResponse> datesOfRecurrenceTasksResponses = new();

            if (!isRecurrenceAddedToNonRecurrentTask)
            {
                // The current series members are fetched before the update is sent, so their ids
                // are still known for removal afterwards. If this fetch fails, the method stops
                // with a toast and nothing is updated.
                GetTasksByRecurrenceToTaskIdRequest getTasksRequest = new(SelectedTask.RecurrenceToTaskId);
                var (code, response) = await UnitOfWork.TaskRepository.GetTasksByRecurrenceToTaskIdAsync(getTasksRequest, token).ConfigureAwait(true);
                                
                if (!code.Equals(APIResponseCodeType.Success))
                {                    
                    ToastMessage = "Por el momento no es posible actualizar la tarea";
                    ShowDangerToast();
                    return;
                }

                datesOfRecurrenceTasksResponses = DeserializationHelpers.DeserializeData<List<UpdateDatesOfRecurrenceTasksResponse>>(response);
            }

            // The default project id at index 0 is sent as a null project.
            string? selectedSubFolderId = _selectedSubFolder.Id.Equals(DefaultProjectsId[0]) ? null : _selectedSubFolder.Id;

            // The portfolio entry is looked up only to fill PortfolioName on the new tasks.
            var selectedProject =  _folderForProjects.First(e => e.Id.Equals(_selectedSubFolder.PortfolioId));

            // Establecer si la tarea pertenece a otro responsable (utilizado en la bandera de la data request)
            bool isSelectedResponsableEqualToUserInHis = !_selectedResponsable.Id.Equals(UserConfigurations.Id);

            // SelectedReminderTime is turned into UTC here. Below it is only tested against null,
            // for IsReminderVisible.
            SelectedReminderTime = SelectedReminderTime?.ToUniversalTime();

            UpdateTaskRequest taskUpdateRequest = new(
                                deadline: _selectedDeadline,
                                description: Description,
                                id: SelectedTask.Id,
                                isAssignedTask: isSelectedResponsableEqualToUserInHis,
                                isTheLast: IsTheLast,
                                projectId: selectedSubFolderId,
                                recurrenceId: SelectedRecurrence.Id,
                                recurrenceToTaskId: SelectedTask.RecurrenceToTaskId,
                                reminder: null,
                                repeatUntil: _selectedRecurrenceTime,
                                responsableId: _selectedResponsable.Id,
                                startDate: _selectedStartDate,
                                title: Title
                );

            // Item1 carries the result code and Item2 the payload, which holds the dates of the
            // regenerated tasks.
            var result = await UnitOfWork.TaskRepository.UpdateAllRecurrenceTasksAsync(taskUpdateRequest, token).ConfigureAwait(true);

            if (!result.Item1.Equals(APIResponseCodeType.Success))
            {
                ToastMessage = "Por el momento no es posible actualizar la tarea";
                ShowDangerToast();
                return;
            }

            // Eliminar las tareas de la colección observable
            if (!isRecurrenceAddedToNonRecurrentTask)
            {
                // Each old series member is removed by id, using the project of the task being
                // edited.
                foreach (var task in datesOfRecurrenceTasksResponses)
                {
                    TaskDTO taskToEliminate = new()
                    {
                        Id = task.Id,
                        ProjectId = SelectedTask.ProjectId,
                    };

                    EventAggregator.GetEvent<TaskEliminationEvent>().Publish(taskToEliminate);
                }
            }
            else
            {
                // With no previous series, only the edited task itself is removed before its
                // recurring copies are added.
                TaskDTO taskToEliminate = new()
                {
                    Id = SelectedTask.Id,
                    ProjectId = SelectedTask.ProjectId,
                };

                EventAggregator.GetEvent<TaskEliminationEvent>().Publish(taskToEliminate);
            }

            // Sumergir en la colección observable las nuevas tareas
            var datesResponse = DeserializationHelpers.DeserializeData<List<UpdateDatesOfRecurrenceTasksResponse>>(result.Item2);
            // A DTO is built from each returned task. Its title, description, project and
            // responsible come from the form, not from the response.
            foreach (var task in datesResponse)
            {
                TaskDTO updatedTaskDTO = new()
                {
                    Created = task.Created.ToLocalTime(),
                    CreatorId = UserConfigurations.Id,
                    CommentsCount = task.CommentsCount,
                    Title = Title,
                    Id = task.Id,
                    Deadline = task.Deadline,
                    Description = Description,
                    FinishDate = task.FinishDate,
                    StartDate = task.StartDate,
                    IsNotificationIndicatorVisible = true,
                    ProjectId = _selectedSubFolder.Id,
                    PortfolioId = _selectedSubFolder.PortfolioId,
                    ProjectName = _selectedSubFolder.Name,
                    PortfolioName = selectedProject.Name,
                    SubtasksCount = task.SubtasksCount,
                    IsRecurrenceIconVisible = SelectedRecurrence != DefaultRecurrence,
                    IsReminderVisible = SelectedReminderTime != null,
                    ResponsableId = _selectedResponsable.Id,
                    Recurrence = SelectedRecurrence,
                    RecurrenceToTaskId = task.RecurrenceToTaskId,
                    ReminderTime = task.Reminder?.AddHours(-5),
                };

                // Derived display values are computed only after every field above is set.
                updatedTaskDTO.GenerateCalculatedProperties();
                updatedTaskDTO.DefineButtonVisibility();

                // Se agrega la recurrencia a la tarea y se sumerge en la colección observable
                if (!isSelectedResponsableEqualToUserInHis && _isPersonalTasksVisible)
                {
                    // When the personal view is visible, a task is added only if the chosen
                    // responsible is the current user. The flag above is true when the two differ.
                    EventAggregator.GetEvent<TaskAdditionEvent>().Publish(updatedTaskDTO);
                }

                // This reduces to !_isPersonalTasksVisible, so with the personal view hidden every
                // new task is added whatever its responsible.
                if (isSelectedResponsableEqualToUserInHis && !_isPersonalTasksVisible || !isSelectedResponsableEqualToUserInHis && !_isPersonalTasksVisible)
                {
                    EventAggregator.GetEvent<TaskAdditionEvent>().Publish(updatedTaskDTO);
                }
            }

            // The stored IsReload flag is set only after a successful update; the early returns
            // skip it.
            Xamarin.Essentials.Preferences.Set(nameof(IsReload), true);
            ToastMessage = "Tareas recurrentes actualizadas correctamente";
            ShowSuccessToast();
        }

        public async Task UpdateAsync()
        {
            // Both stored and chosen recurrence are the default, so this is a plain single-task
            // update.
            if (SelectedTask.Recurrence.Id == DefaultRecurrence.Id && SelectedRecurrence.Id == DefaultRecurrence.Id)
            {
                await UpdateTaskAsync().ConfigureAwait(true);

                await NavigationService.GoBackAsync().ConfigureAwait(false);
            }
            else if (SelectedTask.Recurrence.Id == DefaultRecurrence.Id && SelectedRecurrence.Id != DefaultRecurrence.Id)
            {
                // Adding a recurrence to a plain task goes straight to the batch path without the
                // popup, since there is no series whose scope must be chosen.
                await UpdateRecurrencyTasksInBatchAsync().ConfigureAwait(true);

                await NavigationService.GoBackAsync().ConfigureAwait(false);
            }
            else if (SelectedTask.Recurrence.Id != DefaultRecurrence.Id)
            {
                // Any task that already recurs opens the popup and does not go back here.
                // Navigation after the choice is left to the popup flow.
                await NavigateToTaskUpdateOptionsPopup().ConfigureAwait(true);
            }
        }
    }
}
