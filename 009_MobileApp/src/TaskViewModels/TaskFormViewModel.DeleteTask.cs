namespace MobileApp.TaskViewModels
{
    using Acr.UserDialogs;
    using Application.MobileApp.DTOs;
    using Application.MobileApp.Events;
    using Application.Shared.TaskCommentRequests;
    using Application.Shared.TaskRequests;
    using Domain.Enums;
    using MobileApp.ViewModels;
    using Prism.Navigation;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents the view model that has the logic for the task form pages.
    /// </summary>
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware, INavigatedAware
    {
        /// <summary>
        /// Deletes the selected task.
        /// </summary>
        /// <returns>A task that represents the async operation.</returns>
        private async Task DeleteTaskAsync()
        {
            string actionSheetMessage = "¿Estás seguro de querer eliminar esta tarea?";

            // The last task of a recurrence gets a stronger warning, since deleting it also
            // removes the recurrence.
            if (this.SelectedTask.IsTheLast == true)
            {
                actionSheetMessage = "¿Estás seguro de querer eliminar esta tarea?. Se eliminará la recurrencia de esta tarea";
            }

            bool actionSheetConfig = await UserDialogs.Instance.ConfirmAsync(actionSheetMessage, "Eliminar tarea", "Eliminar", "Cancelar").ConfigureAwait(true);

            // Cancelling releases the busy flag so the user can try again.
            if (actionSheetConfig == false)
            {
                this.IsBusy = false;
                return;
            }

            this.SetSecondaryActivityIndicatorVisibility(true);

            string token = await this.GetToken().ConfigureAwait(true);

            DeleteTaskByIdRequest taskByIdRequest = new DeleteTaskByIdRequest(this.SelectedTask.Id);
            (APIResponseCodeType apiResult, _) = await this.UnitOfWork.TaskRepository.DeleteByIdAsync(taskByIdRequest, token).ConfigureAwait(true);

            // On failure the task stays in place, the page stays open, and neither the event nor
            // analytics fires.
            if (apiResult.Equals(APIResponseCodeType.Success) == false)
            {
                this.IsBusy = false;
                this.SetSecondaryActivityIndicatorVisibility(false);
                this.ToastMessage = "Por el momento no es posible eliminar esta tarea";
                this.ShowDangerToast();
                return;
            }

            // As after deleting a series, the pages that reload on this flag drop the task.
            Xamarin.Essentials.Preferences.Set(nameof(IsReload), true);
            // The recurrence cleanup runs only after the server confirms the delete, and before
            // listeners hear of it.
            await this.GetTasksByRecurrenceToTaskId().ConfigureAwait(true);
            // Listeners get the deleted task before the page closes, so lists can drop it.
            this.EventAggregator.GetEvent<TaskEliminationEvent>().Publish(this.SelectedTask);
            await this.NavigationService.GoBackAsync().ConfigureAwait(false);
            this.IsBusy = false;
            this.SetSecondaryActivityIndicatorVisibility(false);
            // Analytics runs last, so only completed deletions are tracked, keyed by the user's id
            // with their full name as value.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("deleteTask", new System.Collections.Generic.Dictionary<string, string> { { Application.MobileApp.Configurations.UserConfigurations.Id, Application.MobileApp.Configurations.UserConfigurations.FullName } });
        }

        /// <summary>
        /// Command to initiate the deletion process flow.
        /// </summary>
        /// <returns>A task that represents the async operation.</returns>
        private async Task DeleteTaskCommandAsync()
        {
            // The IsBusy flag is the re-entry guard shared by every command here; a second tap
            // while one runs is ignored.
            if (this.IsBusy == true)
            {
                return;
            }

            this.IsBusy = true;

            // A task still on the default recurrence id has no recurrence, so it goes straight to
            // confirmation; any other task first gets the delete-options popup.
            if (this.SelectedTask.RecurrenceToTaskId == this.DefaultRecurrenceToTaskId)
            {
                await this.DeleteTaskAsync().ConfigureAwait(true);
            }
            else
            {
                await this.OpenDeleteOptionsPopupAsync().ConfigureAwait(true);
            }

            // Cleared on every path, even though DeleteTaskAsync may already have cleared it.
            this.IsBusy = false;
        }

        /// <summary>
        /// Deletes the selected task comment.
        /// </summary>
        /// <param name="taskComment">The selected task comment that we want to remove.</param>
        /// <returns>The deletion task command.</returns>
        private async Task DeleteTaskCommentCommandAsync(TaskCommentDTO taskComment)
        {
            if (this.IsBusy == true)
            {
                return;
            }

            this.IsBusy = true;

            string warningMessage = "¿Estás seguro de querer eliminar este comentario?";

            bool actionSheetConfig = await UserDialogs.Instance.ConfirmAsync(warningMessage, "Eliminar comentario", "Eliminar", "Cancelar").ConfigureAwait(true);

            if (actionSheetConfig == false)
            {
                this.IsBusy = false;
                return;
            }

            string token = await this.GetToken().ConfigureAwait(true);

            DeleteTaskCommentByIdRequest comment = new DeleteTaskCommentByIdRequest(taskComment.Id);
            (APIResponseCodeType apiResult, _) = await this.UnitOfWork.TaskCommentRepository.DeleteByIdAsync(comment, token).ConfigureAwait(true);

            // On failure the comment stays in the list and no indicator update is sent.
            if ((apiResult.Equals(APIResponseCodeType.Success) == false))
            {
                this.IsBusy = false;
                this.ToastMessage = "Por el momento no es posible eliminar este comentario";
                this.ShowDangerToast();
                return;
            }

            this.TaskComments.Remove(taskComment);
            // The empty-state label shows when the last comment is removed.
            this.IsVisibleComments = this.TaskComments.Any();
            this.IsVisibleCommentsNotFound = !this.IsVisibleComments;
            this.IsBusy = false;

            this.ToastMessage = "Comentario eliminado correctamente";
            this.ShowSuccessToast();

            // The task's project and portfolio ids let listeners refresh the right indicator after
            // a comment goes.
            UpdateTaskIndicatorDTO updateTaskIndicator = new UpdateTaskIndicatorDTO(AdditionalTaskData.None, false, this.SelectedTask.ProjectId, this.SelectedTask.PortfolioId, this.SelectedTask.Id);
            this.EventAggregator.GetEvent<UpdateTaskIndicatorEvent>().Publish(updateTaskIndicator);
        }

#if false // repeat OpenSubtaskStartDateOptionPickerAsync and OpenSubtaskDeadlineOptionPickerAsync of TaskFormViewModel.CommandsAndPickers.cs, which the build keeps (SubTaskDTO: the DTO is SubtaskDTO)
        /// <summary>
        /// Updates the selected subtask's start date with a given date.
        /// </summary>
        /// <param name="subtask">Represents the selected subtask to update its start date.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        private async Task EditSubtaskStartDateCommandAsync(SubTaskDTO subtask)
        {
            if (this.IsBusy == true)
            {
                return;
            }

            this.IsBusy = true;
            // Stored so the date handler knows which subtask to change once the popup returns a
            // date.
            this._selectedSubtask = subtask;

            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedSingleDate", subtask.StartDate },
            };

            // The handler subscribes on each open of the picker, so the popup's date reaches
            // SetSelectedSubtaskStartDate for the subtask stored just above.
            this.EventAggregator.GetEvent<SingleDateSelectionEvent>().Subscribe(this.SetSelectedSubtaskStartDate);

            // IsBusy clears once navigation to the popup completes, not when the user picks a
            // date.
            await this.NavigationService.NavigateAsync(nameof(CalendarPickerPopup), navigationParameters).ConfigureAwait(false);
            this.IsBusy = false;
        }

        /// <summary>
        /// Updates the selected subtask's deadline with a given date.
        /// </summary>
        /// <param name="subtask">Represents the selected subtask to update its deadline.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        private async Task EditSubtaskDeadlineCommandAsync(SubTaskDTO subtask)
        {
            if (this.IsBusy == true)
            {
                return;
            }

            this.IsBusy = true;
            this._selectedSubtask = subtask;

            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedSingleDate", subtask.Deadline },
            };

            // Same pattern as the start date, routing the popup's date to
            // SetSelectedSubtaskDeadline for the stored subtask.
            this.EventAggregator.GetEvent<SingleDateSelectionEvent>().Subscribe(this.SetSelectedSubtaskDeadline);

            await this.NavigationService.NavigateAsync(nameof(CalendarPickerPopup), navigationParameters).ConfigureAwait(false);
            this.IsBusy = false;
        }
#endif
    }
}
