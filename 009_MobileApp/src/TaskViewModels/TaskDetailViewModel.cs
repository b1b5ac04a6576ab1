/*
 * Backs a task detail screen that shows one task's fields and lets the user add and delete
 * comments on it. The task arrives as the "SelectedTask" navigation parameter in OnNavigatedTo,
 * which fills the display texts and then loads the rest of the data. Both comment commands share
 * the IsBusy flag to refuse overlapping runs. Each passes through validation or confirmation, then
 * a token-authorised repository call, then updates the local TaskComments list and visibility
 * flags. Each success publishes an UpdateTaskIndicatorEvent so other subscribers can refresh the
 * task's comment indicator.
 */
using Acr.UserDialogs;
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Events;
using Application.Platform.Colors;
using Application.Platform.Extensions;
using Application.Shared.Helpers;
using Application.Shared.TaskCommentRequests;
using Application.Shared.TaskCommentResponses;
using Domain.Enums;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using static Application.Shared.Helpers.DeserializationHelpers;
using static Domain.Enums.APIResponseCodeType;

namespace MobileApp.TaskViewModels
{
    public class TaskDetailViewModel : BaseTaskViewModel, INavigatedAware
    {
        #region -- Public attributes --

        #region -- View colors --
        /// <summary>
        /// Bound to the add-comment button. It starts as the primary color and switches between
        /// primary and the secondary text color on focus changes.
        /// </summary>
        private Color _addTaskCommentButtonColor;
        public Color AddTaskCommentButtonColor { get => _addTaskCommentButtonColor; set => SetProperty(ref _addTaskCommentButtonColor, value); }
        #endregion

        #region -- Task view --
        private string _deadlineText;
        public string DeadlineText { get => _deadlineText; set => SetProperty(ref _deadlineText, value); }
        private string _projectName;
        public string ProjectName { get => _projectName; set => SetProperty(ref _projectName, value); }
        private string _startDateText;
        public string StartDateText { get => _startDateText; set => SetProperty(ref _startDateText, value); }
        #endregion
        #endregion

        #region -- Public properties --

        #region -- Commands --
        public DelegateCommand AddTaskCommentAsyncCommand { get; private set; }
        public DelegateCommand<TaskCommentDTO> DeleteTaskCommentAsyncCommand { get; private set; }

        public DelegateCommand SetColorFocusedOnAddTaskCommentButtonCommand { get; private set; }
        public DelegateCommand SetColorUnfocusedOnAddTaskCommentButtonCommand { get; private set; }
        #endregion
        #endregion

        #region -- Constructors --
        /// <summary>
        /// Commands are built before properties are set, so all bindable commands exist by the time
        /// the view reads them.
        /// </summary>
        public TaskDetailViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            InitializeCommands();

            InitializeProperties();
        }
        #endregion

        #region -- Private helpers --
        #region -- Commands --
        private async Task AddTaskCommentAsync()
        {
            // Ignores taps while another add or delete is running, so a double tap cannot create
            // the comment twice.
            if (IsBusy) return;

            IsBusy = true;

            if (string.IsNullOrWhiteSpace(TaskComment))
            {
                // IsBusy is cleared on every early return; otherwise the screen would stay locked
                // and refuse all later commands.
                IsBusy = false;
                ToastMessage = "El comentario es requerido";
                ShowWarningToast();
                return;
            }

            // ConfigureAwait(true) resumes on the captured context, which the later property and
            // collection updates rely on when they run on the UI thread.
            var token = await GetToken().ConfigureAwait(true);

            // The comment is tied to the task received during navigation, so this command assumes
            // OnNavigatedTo has already set SelectedTask.
            var createTaskCommentRequest = new CreateTaskCommentRequest(TaskComment, SelectedTask.Id);

            var (statusCode, data) = await UnitOfWork.TaskCommentRepository
                                                     .CreateAsync(createTaskCommentRequest, token)
                                                     .ConfigureAwait(true);

            // Any code other than Success leaves the list and the typed text untouched, so the
            // user can retry without retyping.
            if (!statusCode.Equals(Success))
            {
                IsBusy = false;
                ToastMessage = "Por el momento no es posible crear el comentario";
                ShowDangerToast();
                return;
            }

            var createTaskCommentResponse = DeserializationHelpers.DeserializeData<CreateTaskCommentResponse>(data);

            // The server supplies the id and creation time. The time is converted to local time
            // for display, and IsDeleteVisible is true because the current user wrote this
            // comment.
            var taskCommentDTO = new TaskCommentDTO
            {
                Comment = TaskComment,
                Created = createTaskCommentResponse.Created.ToLocalTime(),
                IsDeleteVisible = true,
                Id = createTaskCommentResponse.Id,
                UserFullName = UserConfigurations.FullName
            };

            TaskComments.Add(taskCommentDTO);

            // Recomputed from the list, so adding the first comment hides the empty-state message.
            IsVisibleComments = TaskComments.Any();

            IsVisibleCommentsNotFound = !IsVisibleComments;

            // Clearing the entry only after a successful save keeps the text on failure.
            TaskComment = null;

            IsBusy = false;

            ToastMessage = "Comentario creado correctamente";
            ShowSuccessToast();

            // true marks that a comment was added. The project, portfolio and task ids let
            // subscribers find the matching task.
            var updateTaskIndicatorDTO = new UpdateTaskIndicatorDTO(AdditionalTaskData.Comment, true, SelectedTask.ProjectId, SelectedTask.PortfolioId, SelectedTask.Id);

            EventAggregator.GetEvent<UpdateTaskIndicatorEvent>().Publish(updateTaskIndicatorDTO);
        }

        private async Task DeleteTaskCommentAsync(TaskCommentDTO taskComment)
        {
            if (IsBusy) return;

            // Set before the confirmation dialog, so other commands are ignored while the dialog
            // is open; the cancel branch clears it.
            IsBusy = true;

            var message = "¿Estás seguro de querer eliminar este comentario?";

            if(!await UserDialogs.Instance.ConfirmAsync(message, "Eliminar comentario", "Eliminar", "Cancelar"))
            {
                IsBusy = false;

                return;
            }

            var token = await GetToken().ConfigureAwait(true);

            var deleteTaskCommentByIdRequest = new DeleteTaskCommentByIdRequest(taskComment.Id);

            var (statusCode, _) = await UnitOfWork.TaskCommentRepository
                                                  .DeleteByIdAsync(deleteTaskCommentByIdRequest, token)
                                                  .ConfigureAwait(true);

            if (!statusCode.Equals(Success))
            {
                IsBusy = false;
                ToastMessage = "Por el momento no es posible eliminar este comentario";
                ShowDangerToast();
                return;
            }

            // Removal from the local list happens only after the server reports Success, so a
            // failed delete keeps the comment visible.
            TaskComments.Remove(taskComment);

            // When the last comment is removed, this flips to false and the not-found message
            // becomes visible.
            IsVisibleComments = TaskComments.Any();

            IsVisibleCommentsNotFound = !IsVisibleComments;

            IsBusy = false;

            ToastMessage = "Comentario eliminado correctamente";
            ShowSuccessToast();

            // false marks a removal, mirroring the true sent after a successful add.
            var updateTaskIndicatorDTO = new UpdateTaskIndicatorDTO(AdditionalTaskData.Comment, false, SelectedTask.ProjectId, SelectedTask.PortfolioId, SelectedTask.Id);

            EventAggregator.GetEvent<UpdateTaskIndicatorEvent>().Publish(updateTaskIndicatorDTO);
        }

        private void InitializeCommands()
        {
            AddTaskCommentAsyncCommand = new DelegateCommand(async () =>

                await AddTaskCommentAsync().ConfigureAwait(true)
            );

            DeleteTaskCommentAsyncCommand = new DelegateCommand<TaskCommentDTO>(async (taskComment) =>

                await DeleteTaskCommentAsync(taskComment).ConfigureAwait(true)
            );

            SetColorFocusedOnAddTaskCommentButtonCommand = new DelegateCommand(SetColorFocusedOnAddTaskCommentButton);

            SetColorUnfocusedOnAddTaskCommentButtonCommand = new DelegateCommand(SetColorUnfocusedOnAddTaskCommentButton);
        }
        #endregion

        #region -- View colors --
        /// <summary>
        /// The date texts get placeholders here and are replaced when navigation supplies a task.
        /// </summary>
        private void InitializeProperties()
        {
            AddTaskCommentButtonColor = MainColors.PrimaryColor;

            DeadlineText = "Sin establecer";

            StartDateText = "Sin establecer";
        }

        private void SetColorFocusedOnAddTaskCommentButton()
        {
            AddTaskCommentButtonColor = MainColors.PrimaryColor;
        }

        /// <summary>
        /// Used when the entry loses focus; the focused handler restores the primary color.
        /// </summary>
        private void SetColorUnfocusedOnAddTaskCommentButton()
        {
            AddTaskCommentButtonColor = TextColors.SecondaryTextColor;
        }
        #endregion

        #endregion

        #region -- Interface methods --

        #region -- INavigated implementation --
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without a "SelectedTask" parameter of type TaskDTO nothing is filled, SelectedTask
            // stays unset and the date texts keep their defaults.
            if (parameters.TryGetValue("SelectedTask", out TaskDTO selectedTask))
            {

                SelectedTask = selectedTask;

                ProjectName = selectedTask.ProjectName;
                
                Title = selectedTask.Title;

                Description = selectedTask.Description ?? "Sin descripción";

                // A null date falls back to the placeholder text. Otherwise the date is shown as
                // the abbreviated day name, two-digit day, abbreviated month and year, with the
                // first character passed through FirstCharToUpper.
                StartDateText = selectedTask.StartDate?.ToString("ddd, dd MMM yyy").FirstCharToUpper() ?? "Sin fecha de inicio";

                DeadlineText = selectedTask.Deadline?.ToString("ddd, dd MMM yyy").FirstCharToUpper() ?? "Sin fecha límite";

                // A finished task shows its finish date with the full day and month names; a task
                // with no FinishDate shows the pending text.
                FinishDateText = selectedTask.FinishDate.HasValue ? $"Finalizada el {selectedTask.FinishDate?.ToString("dddd dd 'de' MMMM 'de' yyyy")}" : "Pendiente";

                // Runs after every display text is set, so the header is already filled while the
                // extra data loads.
                await LoadAdditionalDataAsync().ConfigureAwait(true);
            }
        }
        #endregion

        #endregion
    }
}
