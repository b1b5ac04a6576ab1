/*
 * Deletes server-side data for the task form: a recurrence link with the tasks generated from it,
 * and single subtasks. Each method gets a token, sends a request through a UnitOfWork repository
 * and checks Item1 of the reply against APIResponseCodeType.Ok. On failure it clears the busy and
 * indicator state and shows a danger toast. On success it updates local state or publishes events
 * so other views can drop the deleted items. All methods read SelectedTask, and IsBusy guards
 * against overlapping user actions.
 */
using System.Linq;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Application.MobileApp.DTOs;
using Application.MobileApp.Events;
using System.Collections.Generic;
using Application.Shared.TaskRequests;
using Application.Shared.Helpers;
using Application.Shared.TaskResponses;
using Application.Shared.SubtaskRequests;
using Domain.Enums;
using Application.MobileApp.Configurations;
using Microsoft.AppCenter.Analytics;
using Application.Shared.RecurrenceToTaskRequests;
using MobileApp.ViewModels;
using Prism.Navigation;

namespace MobileApp.TaskViewModels
{
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware
    {
        /// <summary>
        /// Does nothing when the task carries DefaultRecurrenceToTaskId, meaning it has no
        /// recurrence link. If the query still returns, say, two tasks, the recurrence record is
        /// kept. It is deleted only when the list comes back empty.
        /// </summary>
        async Task GetTasksByRecurrenceToTaskId()
        {
            // Delete the Recurrence To Task when no task keeps its Recurrence To Task Id
            if (SelectedTask.RecurrenceToTaskId != DefaultRecurrenceToTaskId)
            {
                var token = await GetToken().ConfigureAwait(true);

                var request = new GetTasksByRecurrenceToTaskIdRequest(SelectedTask.RecurrenceToTaskId);
                var response = await UnitOfWork.TaskRepository.GetTasksByRecurrenceToTaskIdAsync(request, token).ConfigureAwait(true);

                // Item1 holds the status code and Item2 the serialized payload. Returning here on
                // failure means Item2 is parsed only after an Ok reply.
                if (!response.Item1.Equals(APIResponseCodeType.Ok))
                {
                    IsBusy = false;
                    SetSecondaryActivityIndicatorVisibility(false);
                    ToastMessage = "Por el momento no es posible actualizar la recurrencia de la tarea";
                    ShowDangerToast();

                    return;
                }

                var tasks = DeserializationHelpers.DeserializeData<List<DeleteTasksByRecurrenceToTaskIdResponse>>(response.Item2);

                if (tasks.Count == 0)
                    await DeleteRecurrenceToTaskAsync();
            }
        }

        // Delete the Recurrence To Task
        async Task DeleteRecurrenceToTaskAsync()
        {
            // A fresh token is requested on each call rather than reusing one from the caller.
            var token = await GetToken().ConfigureAwait(true);

            var request = new DeleteRecurrenceToTaskByIdRequest(SelectedTask.RecurrenceToTaskId);
            var response = await UnitOfWork.RecurrenceToTaskRepository.DeleteByIdAsync(request, token).ConfigureAwait(true);

            // Failure is reported only through the toast. The method completes normally either
            // way, so callers cannot tell whether the delete succeeded.
            if (!response.Item1.Equals(APIResponseCodeType.Ok))
            {
                IsBusy = false;
                SetSecondaryActivityIndicatorVisibility(false);
                ToastMessage = "Por el momento no es posible actualizar la recurrencia de la tarea";
                ShowDangerToast();
            }
        }

        // Delete the tasks that have the same Recurrence To Task Id
        async Task DeleteTasksByRecurrenceToTaskIdAsync()
        {
            var token = await GetToken().ConfigureAwait(true);

            var request = new DeleteTasksByRecurrenceToTaskIdRequest(SelectedTask.RecurrenceToTaskId);
            var response = await UnitOfWork.TaskRepository.DeleteByRecurrenceIdAsync(request, token).ConfigureAwait(true);

            if (!response.Item1.Equals(APIResponseCodeType.Ok))
            {
                IsBusy = false;
                SetSecondaryActivityIndicatorVisibility(false);
                ToastMessage = "Por el momento no es posible eliminar las tareas";
                ShowDangerToast();
            }
            else
            {
                // The reply lists the tasks the server removed. Each one becomes a separate
                // TaskEliminationEvent.
                var tasks = DeserializationHelpers.DeserializeData<List<DeleteTasksByRecurrenceToTaskIdResponse>>(response.Item2);

                foreach (var task in tasks)
                {
                    // The clone keeps SelectedTask's other fields and then takes the deleted
                    // task's id and dates. Created is converted to local time, while Deadline,
                    // FinishDate and StartDate are kept as received.
                    var taskToRemove = SelectedTask.Clone();
                    taskToRemove.Id = task.Id;
                    taskToRemove.PortfolioId = SelectedTask.PortfolioId;
                    taskToRemove.ProjectId = SelectedTask.ProjectId;
                    taskToRemove.Created = task.Created.ToLocalTime();
                    taskToRemove.Deadline = task.Deadline;
                    taskToRemove.FinishDate = task.FinishDate;
                    taskToRemove.StartDate = task.StartDate;
                    // Derived properties are recomputed after the dates are overwritten, so
                    // subscribers see values that match the copied dates.
                    taskToRemove.GenerateCalculatedProperties();

                    EventAggregator.GetEvent<TaskEliminationEvent>().Publish(taskToRemove);
                }

                // A single analytics event is tracked per batch, no matter how many tasks were
                // deleted. Its property is keyed by the user id with the full name as value.
                Analytics.TrackEvent(
                    "deleteTask",
                    new Dictionary<string, string>
                    {
                        { UserConfigurations.Id, UserConfigurations.FullName }
                    }
                );

                IsBusy = false;
                SetSecondaryActivityIndicatorVisibility(false);
            }
        }

        /// <summary>
        /// The IsBusy check makes a second tap ignored while a delete is pending. The argument must
        /// be a SubtaskDTO, or the cast below throws.
        /// </summary>
        async Task DeleteSubtaskAsync(object taskSubtask)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            var message = "¿Estás seguro de querer eliminar esta subtarea?";

            var confirm = await UserDialogs.Instance.ConfirmAsync(message, "Eliminar subtarea", "Eliminar", "Cancelar")
                .ConfigureAwait(true);

            // Clearing IsBusy on cancel is needed; otherwise every later delete would return
            // immediately at the guard.
            if (!confirm)
            {
                IsBusy = false;

                return;
            }

            var subtask = (SubtaskDTO)taskSubtask;
            // This turns on the subtask's own spinner, not the form-wide secondary indicator.
            subtask.SetSecondaryActivityIndicatorVisibility(true);

            var token = await GetToken().ConfigureAwait(true);

            var request = new DeleteSubtaskByIdRequest(subtask.Id);
            var response = await UnitOfWork.SubtaskRepository.DeleteByIdAsync(request, token).ConfigureAwait(true);

            if (!response.Item1.Equals(APIResponseCodeType.Ok))
            {
                IsBusy = false;
                subtask.SetSecondaryActivityIndicatorVisibility(false);
                ToastMessage = "Por el momento no es posible eliminar esta subtarea";
                ShowDangerToast();

                return;
            }

            Subtasks.Remove(subtask);
            // For example, removing the last remaining subtask sets IsVisibleSubtask to false and
            // IsVisibleSubtaskNotFound to true.
            IsVisibleSubtask = Subtasks.Any();
            IsVisibleSubtaskNotFound = !IsVisibleSubtask;

            IsBusy = false;
            subtask.SetSecondaryActivityIndicatorVisibility(false);
            ToastMessage = "Subtarea eliminada correctamente";
            ShowSuccessToast();

            // Notify that the Subtask indicator must be updated
            var data = new UpdateTaskIndicatorDTO(
                AdditionalTaskData.Subtasks,
                false,
                SelectedTask.ProjectId,
                SelectedTask.PortfolioId,
                SelectedTask.Id
            );

            // The message is published only after the server confirmed the delete and the local
            // list was updated. It carries the project, portfolio and task ids so subscribers can
            // locate the task.
            EventAggregator.GetEvent<UpdateTaskIndicatorEvent>().Publish(data);
        }
    }
}
