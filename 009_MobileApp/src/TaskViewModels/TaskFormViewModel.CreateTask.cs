using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Prism.Commands;
using System.Collections.Generic;
using Prism.Navigation;
using Domain.Entities;
using System.Linq;
using Xamarin.Essentials;
using MobileApp.ViewModels;
using Application.Shared.Helpers;
using Domain.Enums;
using Acr.UserDialogs;
using Application.Shared.Extensions;
using Application.MobileApp.Events;
using Application.MobileApp.DTOs;
using Application.MobileApp.Configurations;
using Application.Shared.TaskRequests;
using Application.Shared.TaskResponses;
using Application.Shared.TaskCommentRequests;
using Application.Shared.TaskCommentResponses;
using Prism.Events;
using Microsoft.AppCenter.Analytics;

namespace MobileApp.TaskViewModels
{
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware, INavigatedAware
    {
        private async Task CreateTaskAsync()
        {
            _ = SelectedResponsable;

            // The reload flag is set before the request, so other screens reload even when
            // creation fails.
            Preferences.Set(nameof(IsReload), true);

            var token = await GetToken();
            // The first default project id is sent as a null project id. The local DTO still keeps
            // the subfolder id as ProjectId.
            var projectId = _selectedSubFolder.Id.Equals(DefaultProjectsId[0]) ? null : _selectedSubFolder.Id;
            // Only the request carries the reminder in UTC. The local DTO keeps the unconverted
            // reminder time.
            var recurrenceTime = SelectedReminderTime?.ToUniversalTime();
            var request = new CreateTaskRequest(
                _selectedDeadline,
                Description,
                IsAssignedTask,
                false,
                _isFinished,
                projectId,
                SelectedRecurrence.Id,
                recurrenceTime,
                _selectedRecurrenceTime,
                _selectedResponsable.Id,
                _selectedStartDate,
                Title
            );

            var (apiResponseCodeType, data) = await UnitOfWork.TaskRepository.CreateAsync(request, token).ConfigureAwait(true);

            if (!apiResponseCodeType.Equals(APIResponseCodeType.OK))
            {
                ToastMessage = "Por el momento no es posible crear la tarea";
                ShowDangerToast();
                return;
            }

            // When the personal task list is not shown, the response body is never deserialized
            // and no task is published. Inputs are cleared, the toast is shown and the creation is
            // tracked.
            if (!_isPersonalTasksVisible)
            {
                CleanInputs();
                ToastMessage = "Tarea creada correctamente";
                ShowSuccessToast();

                Analytics.TrackEvent("createTask",
                    new Dictionary<string, string> {
                        {
                            UserConfigurations.Id,
                            UserConfigurations.FullName
                        }
                    }
                );

                return;
            }

            var taskResponses = DeserializationHelpers
                                             .DeserializeData<List<CreateTaskResponse>>(data);

            // The task counts as assigned whenever the responsible user is not the current user,
            // and only then gets the project to use after acceptance and the assignee display
            // data.
            var isAssignTask = !_selectedResponsable.Id.Equals(UserConfigurations.Id);

            // First throws if no portfolio folder matches the selected subfolder's portfolio id.
            var selectedPortfolio = _folderForProjects.First(e => e.Id.Equals(_selectedSubFolder.PortfolioId));

            foreach (var taskResponse in taskResponses)
            {
                // Count fields start as "0" because a newly created task has no comments or
                // subtasks.
                var task = new TaskDTO
                {
                    Created = taskResponse.Created.ToLocalTime(),
                    CreatorId = UserConfigurations.Id,
                    CommentsCount = "0",
                    Deadline = _selectedDeadline,
                    Description = Description,
                    FinishDate = _isFinished ? DateTime.Now : (DateTime?)null,
                    Id = taskResponse.Id,
                    IsNotificationIndicatorVisible = true,
                    IsTheLast = taskResponse.IsTheLast,
                    RecurrenceToTaskId = taskResponse.RecurrenceToTaskId,
                    IsRecurrenceIconVisible = taskResponse.RecurrenceToTaskId != DefaultRecurrenceToTaskId,
                    IsVisible = true,
                    PortfolioId = _selectedSubFolder.PortfolioId,
                    PortfolioName = selectedPortfolio.Name,
                    ProjectId = _selectedSubFolder.Id,
                    ProjectName = _selectedSubFolder.Name,
                    ResponsableId = _selectedResponsable.Id,
                    ReminderTime = _selectedReminderTime,
                    StartDate = _selectedStartDate,
                    SubtasksCount = "0",
                    Title = Title
                };

                task.GenerateCalculatedProperties();
                task.DefineButtonVisibility();

                if (isAssignTask)
                {
                    task.ProjectIdAfterAccepting = _selectedSubFolder.Id;
                    task.UserFullName = _selectedResponsable.FullName;
                    task.UserIcon = "\uE808";
                }

                // The default recurrence skips all recurrence fields and date stepping, so every
                // response keeps the same dates.
                if (_selectedRecurrence != DefaultRecurrence)
                {
                    // Maps the selected recurrence id to a TaskRecurrence step. Any other id
                    // throws InvalidOperationException out of this method, after the server has
                    // already created the tasks.
                    var recurrence = _selectedRecurrence.Id switch
                    {
                        "{cee63583-86dd-4996-92b1-d2e13f79252a}" => TaskRecurrence.Nothing,
                        "{1fb72e0b-a8b6-421a-8b37-5d4e1489f64a}" => TaskRecurrence.Month,
                        "{03d921d0-dd2b-4f83-839b-af1125865c6f}" => TaskRecurrence.Year,
                        "{e3d0eb40-0f05-406d-9812-bf44491d2f36}" => TaskRecurrence.Day,
                        "{ea1bec04-8830-4ef6-9890-5d57c3783703}" => TaskRecurrence.Week,
                        _ => throw new InvalidOperationException()
                    };

                    var now = _selectedRecurrenceTime;
                    // Each server response is one task instance of the series. The DTO above is
                    // built from the current start date and deadline, and both are then moved one
                    // recurrence step forward for the next response. With a weekly recurrence
                    // starting Monday the 1st, the next task gets Monday the 8th. Dates only
                    // advance when no recurrence end time is set or when that end time is on or
                    // after the next start date.
                    var start = _selectedStartDate.Value.GetNextDate(recurrence);
                    var limitRecurrenceTime =
                        (now.HasValue && now.Value >= start) || !_selectedRecurrenceTime.HasValue;

                    task.RecurrenceTime = _selectedRecurrenceTime;
                    task.Recurrence = _selectedRecurrence;
                    task.IsRecurrenceIconVisible = true;

                    if (limitRecurrenceTime)
                    {
                        _selectedStartDate = _selectedStartDate.Value.GetNextDate(recurrence);
                        _selectedDeadline = _selectedDeadline.Value.GetNextDate(recurrence);
                    }
                }

                // Only tasks the current user is responsible for are published to other screens.
                // Tasks assigned to a colleague are not added locally.
                if (task.CreatorId == task.ResponsableId)
                {
                    EventAggregator.GetEvent<TaskAdditionEvent>()
                        .Publish(task);
                }
            }

            CleanInputs();
            ToastMessage = "Tarea creada correctamente";
            ShowSuccessToast();

            Analytics.TrackEvent("createTask",
                new Dictionary<string, string> {
                    {
                        UserConfigurations.Id,
                        UserConfigurations.FullName
                    }
                }
            );
        }

        private async Task CreateTaskCommentAsync()
        {
            // Guards against a second submission while one is in flight. Every exit path below
            // must reset IsBusy.
            if (IsBusy) return;

            IsBusy = true;

            // Blank or whitespace-only comments are rejected without a server call.
            if (string.IsNullOrWhiteSpace(TaskComment))
            {
                IsBusy = false;
                ToastMessage = "El comentario es requerido";
                ShowWarningToast();

                return;
            }

            var token = await GetToken();
            var request = new CreateTaskCommentRequest(TaskComment, SelectedTask.Id);
            var (apiResponseCodeType, data) = await UnitOfWork.TaskCommentRepository.CreateAsync(request, token)
                .ConfigureAwait(true);

            if (!apiResponseCodeType.Equals(APIResponseCodeType.OK))
            {
                IsBusy = false;
                ToastMessage = "Por el momento no es posible crear el comentario";
                ShowDangerToast();
                return;
            }

            var commentCreatedSuccessfully = DeserializationHelpers
                                            .DeserializeData<CreateTaskCommentResponse>(data);

            var taskCommentModel = new TaskCommentDTO
            {
                Comment = TaskComment,
                Created = commentCreatedSuccessfully.Created.ToLocalTime(),
                IsDeleteVisible = true,
                Id = commentCreatedSuccessfully.Id,
                UserFullName = UserConfigurations.FullName
            };

            TaskComments.Add(taskCommentModel);
            IsVisibleComments = TaskComments.Any();
            IsVisibleCommentsNotFound = !IsVisibleComments;
            // The input is cleared only after the comment has been added locally, so on failure
            // the text stays for a retry.
            TaskComment = null;

            IsBusy = false;
            ToastMessage = "Comentario creado correctamente";
            ShowSuccessToast();

            // Tells other screens that this task now has comments, so they can show its indicator.
            var updateTaskIndicatorEvent = new UpdateTaskIndicatorDTO(AdditionalTaskData.Comment, true,
                SelectedTask.ProjectId, SelectedTask.PortfolioId, SelectedTask.Id);

            EventAggregator.GetEvent<UpdateTaskIndicatorEvent>().Publish(updateTaskIndicatorEvent);
        }

        private async Task DeleteTaskWithRecurrenceAsync()
        {
            var title = "Todas las tareas con la recurrencia se borrarán, ¿Estás seguro de querer eliminar todas las tareas?";

            // Cancelling resets IsBusy, which the caller is expected to have set before this
            // method runs.
            if (!await UserDialogs.Instance.ConfirmAsync(title, "Eliminar todas las tareas", okText: "Eliminar",
                cancelText: "Cancelar").ConfigureAwait(true))
            {
                IsBusy = false;
                return;
            }

            SetSecondaryActivityIndicatorVisibility(true);

            var token = await GetToken();
            var request = new DeleteTasksByRecurrenceToTaskIdRequest(SelectedTask.RecurrenceToTaskId);
            var (apiResponseCodeType, data) = await UnitOfWork.TaskRepository
                .DeleteByRecurrenceIdAsync(request, token).ConfigureAwait(true);

            if (!apiResponseCodeType.Equals(APIResponseCodeType.OK))
            {
                IsBusy = false;
                SetSecondaryActivityIndicatorVisibility(false);
                ToastMessage = "Por el momento no es posible eliminar las tareas";
                ShowDangerToast();
                return;
            }

            // These flags are written only after a successful delete, so other screens reload on
            // their next visit.
            Preferences.Set(nameof(IsComeFromPopup), false);
            Preferences.Set(nameof(IsReload), true);

            var responseObjects = DeserializationHelpers
                                .DeserializeData<List<DeleteTasksByRecurrenceToTaskIdResponse>>(data);

            foreach (var responseObject in responseObjects)
            {
                // Each deleted instance is a clone of the selected task with that instance's id
                // and dates overwritten. Calculated properties are regenerated before publishing,
                // so listeners can locate and remove the right entry.
                var deletedTask = SelectedTask.Clone();
                deletedTask.Id = responseObject.Id;
                deletedTask.PortfolioId = SelectedTask.PortfolioId;
                deletedTask.ProjectId = SelectedTask.ProjectId;
                deletedTask.Created = responseObject.Created.ToLocalTime();
                deletedTask.Deadline = responseObject.Deadline;
                deletedTask.FinishDate = responseObject.FinishDate;
                deletedTask.StartDate = responseObject.StartDate;
                deletedTask.GenerateCalculatedProperties();
                EventAggregator.GetEvent<TaskEliminationEvent>().Publish(deletedTask);
            }

            // The form is closed before the success toast, and the secondary indicator is hidden
            // after navigation.
            await NavigationService.GoBackAsync().ConfigureAwait(false);

            ToastMessage = "Tareas recurrentes eliminadas correctamente";
            ShowSuccessToast();

            SetSecondaryActivityIndicatorVisibility(false);
        }

#if false // repeats DeleteTaskCommentCommandAsync of TaskFormViewModel.DeleteTask.cs, which the build keeps (reads SelectedTaskComment, NumberConstants and a TaskCommentRepository.DeleteAsync(id) that 006 lacks)
        private async Task DeleteTaskCommentAsync()
        {
            const string Message = "Estas seguro de querer eliminar este comentario";

            // Returns without touching IsBusy when the user declines.
            if (!await Acr.UserDialogs.UserDialogs
                .Instance
                .ConfirmAsync(Message, okText: "Sí", cancelText: "No").ConfigureAwait(true))
            {
                return;
            }

            IsBusy = true;

            var token = await GetToken();
            var (apiResponseCodeType, data) = await UnitOfWork.TaskCommentRepository.DeleteAsync(SelectedTaskComment.Id, token).ConfigureAwait(true);

            if (!apiResponseCodeType.Equals(APIResponseCodeType.OK))
            {
                ToastMessage = "Por el momento no es posible eliminar el comentario";
                ShowDangerToast();

                IsBusy = false;
                return;
            }

            // The comment is removed locally only after the server confirms the delete.
            TaskComments.Remove(SelectedTaskComment);
            IsVisibleComments = TaskComments.Any();
            IsVisibleCommentsNotFound = !IsVisibleComments;

            IsBusy = false;

            ToastMessage = "Comentario eliminado correctamente";
            ShowSuccessToast();

            // CommentsCount is stored as a string and must hold an integer for this parse. It is
            // decremented once per deleted comment.
            var commentsCount = int.Parse(SelectedTask.CommentsCount);
            commentsCount--;

            // The comment indicator is cleared only when no comments remain in the loaded list.
            if (TaskComments.Count.Equals(NumberConstants.ZERO))
            {
                var updateTaskIndicatorEvent = new UpdateTaskIndicatorDTO(AdditionalTaskData.Comment,
                    false, SelectedTask.ProjectId, SelectedTask.PortfolioId, SelectedTask.Id);

                EventAggregator.GetEvent<UpdateTaskIndicatorEvent>().Publish(updateTaskIndicatorEvent);
            }

            SelectedTask.CommentsCount = commentsCount.ToString();
        }
#endif
    }
}
