/*
 * Base view model for task screens that loads the selected task's subtasks, comments and history.
 * The constructor seeds the three lists empty. Once SelectedTask is set, LoadAdditionalDataAsync
 * fetches all three through the unit of work in parallel and rejects the whole batch if any reply
 * is not Ok. Otherwise it deserializes each reply, sorts it newest first by Created and wraps the
 * items in DTO collections. The visible and not-found flag pairs follow from whether the subtask
 * and comment lists have items, and IsBusy keeps loads from overlapping; Title, Description,
 * FinishDateText and TaskComment are plain bindable properties that this code does not set itself.
 */
using Application.MobileApp.DTOs;
using Application.Shared.Helpers;
using Application.Shared.SubtaskRequests;
using Application.Shared.SubtaskResponses;
using Application.Shared.TaskCommentRequests;
using Application.Shared.TaskCommentResponses;
using Application.Shared.TaskHistoryRequests;
using Application.Shared.TaskHistoryResponses;
using Domain.Enums;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.ViewModels
{
    public abstract partial class BaseTaskViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for SelectedTask; its Id keys every request made by
        /// GetAdditionalDataAsync, so it must be set before a load starts.
        /// </summary>
        private TaskDTO _selectedTask;
        private ObservableCollection<SubtaskDTO> _subtasks;

        #region --- Properties ---

        /// <summary>
        /// Backing fields for the bindable properties below; each setter stores the value and
        /// raises change notification only when it differs from the current one, so assigning an
        /// equal value causes no UI refresh.
        /// </summary>
        private string _description;
        private string _finishDateText;
        private bool _isVisibleComments;
        private bool _isVisibleCommentsNotFound;
        private bool _isVisibleSubtask;
        private bool _isVisibleSubtaskNotFound;
        private string _taskComment;
        private ObservableCollection<TaskCommentDTO> _taskComments;
        private ObservableCollection<TaskHistoryDTO> _taskHistories;
        private string _title;

        /// <summary>
        /// Description of the selected task
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(nameof(Description));
                }
            }
        }

        /// <summary>
        /// Finish date text message
        /// </summary>
        public string FinishDateText
        {
            get => _finishDateText;
            set
            {
                if (_finishDateText != value)
                {
                    _finishDateText = value;
                    RaisePropertyChanged(nameof(FinishDateText));
                }
            }
        }

        /// <summary>
        /// Indicates whether to view comments
        /// </summary>
        public bool IsVisibleComments
        {
            // Paired with IsVisibleCommentsNotFound; after a successful load the two always hold
            // opposite values, so exactly one of the list and the placeholder is shown.
            get => _isVisibleComments;
            set
            {
                if (_isVisibleComments != value)
                {
                    _isVisibleComments = value;
                    RaisePropertyChanged(nameof(IsVisibleComments));
                }
            }
        }

        /// <summary>
        /// Indicates if comments are not found
        /// </summary>
        public bool IsVisibleCommentsNotFound
        {
            get => _isVisibleCommentsNotFound;
            set
            {
                if (_isVisibleCommentsNotFound != value)
                {
                    _isVisibleCommentsNotFound = value;
                    RaisePropertyChanged(nameof(IsVisibleCommentsNotFound));
                }
            }
        }

        /// <summary>
        /// Indicates whether to view subtasks
        /// </summary>
        public bool IsVisibleSubtask
        {
            get => _isVisibleSubtask;
            set
            {
                if (_isVisibleSubtask != value)
                {
                    _isVisibleSubtask = value;
                    RaisePropertyChanged(nameof(IsVisibleSubtask));
                }
            }
        }

        /// <summary>
        /// Indicates if subtasks are not found
        /// </summary>
        public bool IsVisibleSubtaskNotFound
        {
            get => _isVisibleSubtaskNotFound;
            set
            {
                if (_isVisibleSubtaskNotFound != value)
                {
                    _isVisibleSubtaskNotFound = value;
                    RaisePropertyChanged(nameof(IsVisibleSubtaskNotFound));
                }
            }
        }

        /// <summary>
        /// Selected task
        /// </summary>
        public TaskDTO SelectedTask
        {
            get => _selectedTask;
            set
            {
                if (_selectedTask != value)
                {
                    _selectedTask = value;
                    RaisePropertyChanged(nameof(SelectedTask));
                }
            }
        }

        /// <summary>
        /// List of subtasks
        /// </summary>
        public ObservableCollection<SubtaskDTO> Subtasks
        {
            get => _subtasks;
            set
            {
                // Collections compare by reference here, so assigning the fresh collection built
                // by a load always raises a notification even when its contents match the old
                // list.
                if (_subtasks != value)
                {
                    _subtasks = value;
                    RaisePropertyChanged(nameof(Subtasks));
                }
            }
        }

        /// <summary>
        /// Task comment
        /// </summary>
        public string TaskComment
        {
            get => _taskComment;
            set
            {
                if (_taskComment != value)
                {
                    _taskComment = value;
                    RaisePropertyChanged(nameof(TaskComment));
                }
            }
        }

        /// <summary>
        /// List of task comments
        /// </summary>
        public ObservableCollection<TaskCommentDTO> TaskComments
        {
            get => _taskComments;
            set
            {
                if (_taskComments != value)
                {
                    _taskComments = value;
                    RaisePropertyChanged(nameof(TaskComments));
                }
            }
        }

        /// <summary>
        /// List of task histories
        /// </summary>
        public ObservableCollection<TaskHistoryDTO> TaskHistories
        {
            get => _taskHistories;
            set
            {
                if (_taskHistories != value)
                {
                    _taskHistories = value;
                    RaisePropertyChanged(nameof(TaskHistories));
                }
            }
        }

        /// <summary>
        /// Title of the selected task
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        #endregion --- Properties ---

        #region --- Constructors ---

        public BaseTaskViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            // Seeds the three collections empty so bindings and Any() checks never see null before
            // the first load.
            InitializeProperties();
        }

        #endregion --- Constructors ---

        #region --- Public methods ---

        public async Task LoadAdditionalDataAsync()
        {
            // A call made while another load is running returns at once and changes nothing.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            // The replies come back in request order (subtasks, then comments, then histories),
            // which the ElementAt(0), (1) and (2) lookups below rely on.
            var additionalRecords = await GetAdditionalDataAsync().ConfigureAwait(true);

            // One failed reply discards all three, so the lists keep their previous contents;
            // IsBusy is reset before returning so a later retry is not blocked.
            if (!additionalRecords.All(e => e.codeType.Equals(APIResponseCodeType.Ok)))
            {
                IsBusy = false;

                ToastMessage = "Por el momento no es posible recuperar la información adicional de esta tarea";
                ShowDangerToast();
                return;
            }

            /// Get subtasks, comments and task histories
            var subtasksDTO = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetSubtaskResponse>>(additionalRecords.ElementAt(0).data).OrderByDescending(e => e.Created).ToArray();
            // Each reply is ordered newest first by Created before wrapping, e.g. items created at
            // 10:00 and 11:00 are listed 11:00 then 10:00.
            Subtasks = GetSubtasksDTO(subtasksDTO);
            // An empty reply switches the view to the not-found placeholder instead of the list.
            IsVisibleSubtask = Subtasks.Any();
            IsVisibleSubtaskNotFound = !IsVisibleSubtask;

            var taskCommentsDTO = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetTaskCommentResponse>>(additionalRecords.ElementAt(1).data).OrderByDescending(e => e.Created).ToArray();
            TaskComments = GetTaskCommentsDTO(taskCommentsDTO);
            IsVisibleComments = TaskComments.Any();
            IsVisibleCommentsNotFound = !IsVisibleComments;

            var taskHistoriesDTO = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetTaskHistoryResponse>>(additionalRecords.ElementAt(2).data).OrderByDescending(e => e.Created).ToArray();
            // Histories get no visibility flags; only the collection is replaced.
            TaskHistories = GetTaskHistoriesDTO(taskHistoriesDTO);

            // Cleared only after all three collections are assigned, so a new load cannot start
            // halfway through the updates.
            IsBusy = false;
        }

        #endregion --- Public methods ---

        #region --- Private methods ---

        /// <summary>
        /// Returns the three raw replies as (code, data) pairs in the fixed order subtasks,
        /// comments, histories, without inspecting the codes.
        /// </summary>
        private async Task<(APIResponseCodeType codeType, object data)[]> GetAdditionalDataAsync()
        {
            // The token is fetched once and shared by all three requests.
            var token = await GetToken().ConfigureAwait(true);
            var getSubtaskRequest = new GetSubtasksByTaskIdRequest(SelectedTask.Id);
            var getTaskCommentRequest = new GetTaskCommentsByTaskIdRequest(SelectedTask.Id);
            var getTaskHistoryRequest = new GetTaskHistoriesByTaskIdRequest(SelectedTask.Id);

            // The three repository calls start as the collection is built and are awaited
            // together, so the wait lasts about as long as the slowest call; ConfigureAwait(true)
            // resumes on the captured context, where the caller then sets the bound properties.
            var additionalRecords = await Task.WhenAll(new System.Collections.ObjectModel.Collection<Task<(APIResponseCodeType codeType, object data)>>
            {
                UnitOfWork.SubtaskRepository.GetByTaskIdAsync(getSubtaskRequest, token),
                UnitOfWork.TaskCommentRepository.GetByTaskIdAsync(getTaskCommentRequest, token),
                UnitOfWork.TaskHistoryRepository.GetByTaskIdAsync(getTaskHistoryRequest, token)
            }).ConfigureAwait(true);

            return additionalRecords;
        }

        /// <summary>
        /// Builds a new collection instead of clearing the bound one, so the UI swaps lists with a
        /// single property notification.
        /// </summary>
        private ObservableCollection<SubtaskDTO> GetSubtasksDTO(IReadOnlyCollection<GetSubtaskResponse> subtasks)
        {
            var subtasksDTO = new ObservableCollection<SubtaskDTO>();

            // A null input yields an empty collection rather than null, so the caller's Any()
            // check still works.
            if (subtasks == null)
            {
                return subtasksDTO;
            }

            foreach (var item in subtasks)
            {
                // Items are wrapped one to one, keeping the newest-first order the caller sorted
                // them into.
                var subtaskDTO = new SubtaskDTO(item);
                subtasksDTO.Add(subtaskDTO);
            }

            return subtasksDTO;
        }

        private ObservableCollection<TaskCommentDTO> GetTaskCommentsDTO(IReadOnlyCollection<GetTaskCommentResponse> taskComments)
        {
            var taskCommentsDTO = new ObservableCollection<TaskCommentDTO>();

            // Same null handling as GetSubtasksDTO: an empty collection, never null.
            if (taskComments == null)
            {
                return taskCommentsDTO;
            }

            foreach (var item in taskComments)
            {
                var subtaskDTO = new TaskCommentDTO(item);
                taskCommentsDTO.Add(subtaskDTO);
            }

            return taskCommentsDTO;
        }

        private ObservableCollection<TaskHistoryDTO> GetTaskHistoriesDTO(IReadOnlyCollection<GetTaskHistoryResponse> taskHistories)
        {
            var taskHistoriesDTO = new ObservableCollection<TaskHistoryDTO>();

            // Same null handling as the other converters, so TaskHistories is never set to null.
            if (taskHistories == null)
            {
                return taskHistoriesDTO;
            }

            foreach (var item in taskHistories)
            {
                var subtaskDTO = new TaskHistoryDTO(item);
                taskHistoriesDTO.Add(subtaskDTO);
            }

            return taskHistoriesDTO;
        }

        private void InitializeProperties()
        {
            Subtasks = new ObservableCollection<SubtaskDTO>();
            TaskComments = new ObservableCollection<TaskCommentDTO>();
            TaskHistories = new ObservableCollection<TaskHistoryDTO>();
        }

        #endregion --- Private methods ---
    }
}
