using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Events;
using Application.Platform.Colors;
using Application.Shared.Helpers;
using Application.Shared.SubtaskRequests;
using Application.Shared.SubtaskResponses;
using Domain.Entities;
using Domain.Enums;
using MobileApp.ViewModels;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;

namespace MobileApp.TaskViewModels
{
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware
    {
        private void SetSelectedFolderOption(string eventParameters)
        {
            // The id must be one of the loaded folders, or First throws.
            SelectedSubFolder =
                _foldersForTask.First(e => e.Id.Equals(eventParameters));

            // Changing the folder resets the responsible person to the current user. This throws
            // if the user is not a collaborator of that folder.
            SelectedResponsable =
                _selectedSubFolder.Collaborators.First(e => e.Id.Equals(UserConfigurations.Id));

            SelectedSubFolderColor = TextColors.PrimaryTextColor;
            SelectedSubfolderText = SelectedSubFolder.Name;
            IsSubfolderSelected = true;
        }

        private void SetSelectedRecurrenceOption(string eventParameters)
        {
            SelectedRecurrence =
                _recurrenceType.First(e => e.Id.Equals(eventParameters));
        }

        private void SetSelectedRecurrenceTime(DateTime eventParameters)
        {
            // Only the date is kept, so a picked time of day is discarded.
            SelectedRecurrenceTime = eventParameters.Date;
        }

        private void SetSelectedRemainderTime(DateTime eventParameters)
        {
            // The reminder keeps its full date and time, unlike the start and recurrence values.
            SelectedReminderTime = eventParameters;
        }

        private void SetSelectedResponsableOption(string eventParameters)
        {
            // The choice is limited to collaborators of the current subfolder. An id from another
            // folder throws.
            SelectedResponsable =
                _selectedSubFolder.Collaborators.First(e => e.Id.Equals(eventParameters));
        }

        private void SetSelectedStartDate(DateTime eventParameters)
        {
            SelectedStartDate = eventParameters.Date;
        }

        private void SetSelectedSubtaskDeadline(DateTime eventParameters)
        {
            // This edits the subtask currently held for editing. Nothing is sent to the server
            // until UpdateSubtaskAsync runs.
            _selectedSubtask.Deadline = eventParameters.Date;
        }

        private void SetSelectedSubtaskStartDate(DateTime eventParameters)
        {
            _selectedSubtask.StartDate = eventParameters.Date;
        }


        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Coming back from a picker keeps the loaded form and whatever the user has already
            // edited; the update and delete options popups answer through the parameters.
            if (parameters.GetNavigationMode().Equals(NavigationMode.Back))
            {
                if (parameters.TryGetValue("SelectedUpdateOption", out UpdateType updateType))
                    await UpdateTaskAsync(updateType).ConfigureAwait(true);
                else if (parameters.TryGetValue("SelectedDeleteOption", out int deleteOption))
                    await (deleteOption == 1 ? DeleteTaskAsync() : deleteOption == 2 ? DeleteTaskWithRecurrenceAsync() : DeleteTasksByRecurrenceToTaskIdAsync()).ConfigureAwait(true);
                return;
            }

            if (parameters.TryGetValue("FoldersForProjects", out List<PortfolioDTO> foldersForProjects))
                FolderForProjects = foldersForProjects;
            if (parameters.TryGetValue("FoldersForTasks", out List<FolderForTaskDTO> foldersForTasks))
                FoldersForTask = new ObservableCollection<FolderForTaskDTO>(foldersForTasks);
            if (parameters.TryGetValue("IsPersonalTasksVisible", out bool isPersonalTasksVisible))
                _isPersonalTasksVisible = isPersonalTasksVisible;

            if (!parameters.TryGetValue("SelectedTask", out TaskDTO selectedTask))
            {
                // A new task starts today, in the subfolder it was opened from (else the default
                // one), without recurrence.
                IsCreateView = true;
                if (parameters.TryGetValue("SelectedSubFolder", out ProjectDTO project) && project != null)
                    SelectedSubFolder = _foldersForTask.FirstOrDefault(e => e.Id.Equals(project.Id)) ?? SelectedSubFolder;
                SetSelectedDefaultFolder();
                SetSelectedDates();
                CleanRecurrenceType();
                return;
            }

            // An existing task fills the form with its values, then loads its subtasks and comments.
            IsEditView = true;
            SelectedTask = selectedTask;
            SelectedTask.Recurrence ??= DefaultRecurrence;
            Title = selectedTask.Title;
            Description = selectedTask.Description;
            IsTheLast = selectedTask.IsTheLast;
            IsAssignedTask = selectedTask.IsAssignedTask ?? false;
            RecurrenceToTaskId = selectedTask.RecurrenceToTaskId;
            var folder = _foldersForTask.FirstOrDefault(e => e.Id.Equals(selectedTask.ProjectId ?? DefaultProjectsId[0]));
            if (folder != null)
            {
                SelectedSubFolder = folder;
                SelectedSubfolderText = folder.Name;
                SelectedSubFolderColor = TextColors.PrimaryTextColor;
                IsSubfolderSelected = true;
                SelectedResponsable = folder.Collaborators.FirstOrDefault(e => e.Id.Equals(selectedTask.ResponsableId)) ?? SelectedResponsable;
            }
            SelectedStartDate = selectedTask.StartDate;
            SelectedDeadline = selectedTask.Deadline;
            SelectedReminderTime = selectedTask.ReminderTime;
            SelectedRecurrence = selectedTask.Recurrence;
            SelectedRecurrenceTime = selectedTask.RecurrenceTime;
            IsFinished = selectedTask.FinishDate.HasValue;
            await LoadAdditionalDataAsync().ConfigureAwait(true);
        }

        private async Task AddSubtaskAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // A title that is empty or only whitespace is refused before any request is made.
            if (string.IsNullOrWhiteSpace(SubtaskTitle))
            {
                IsBusy = false;
                ToastMessage = "El título de la subtarea es requerido";
                ShowWarningToast();
                return;
            }

            var token = await GetToken().ConfigureAwait(true);

            // The subtask is created with only a title and the parent task id. The dates and
            // description stay empty until it is edited.
            var getResponse = await UnitOfWork.SubtaskRepository.CreateAsync(new CreateSubtaskRequest(null, null, false, null, SelectedTask.Id,
                _subtaskTitle), token).ConfigureAwait(true);
            
            if (!getResponse.Item1.Equals(APIResponseCodeType.Ok))
            {
                IsBusy = false;
                ToastMessage = "Por el momento no es posible crear la subtarea";
                ShowDangerToast();
                return;
            }

            var subtask = DeserializationHelpers.DeserializeData<CreateSubtaskResponse>(getResponse.Item2);

            var addedSubtask = new SubtaskDTO
            {
                Created = subtask.Created.ToLocalTime(),
                IsContentVisible = false,
                Id = subtask.Id,
                Title = _subtaskTitle
            };

            // Index 0 puts the newest subtask at the top of the list.
            Subtasks.Insert(0, addedSubtask);
            IsVisibleSubtask = Subtasks.Any();
            IsVisibleSubtaskNotFound = !IsVisibleSubtask;
            // The input is cleared only after a successful create, so the text survives a failed
            // attempt.
            SubtaskTitle = null;
            IsBusy = false;
            ToastMessage = "Subtarea creada correctamente";
            ShowSuccessToast();

            // Other screens are told that the task now has subtasks, so they can show the
            // indicator.
            var updateTaskIndicatorDTO = new UpdateTaskIndicatorDTO(AdditionalTaskData.Subtasks, true,
                SelectedTask.ProjectId,
                SelectedTask.PortfolioId, SelectedTask.Id);

            EventAggregator.GetEvent<UpdateTaskIndicatorEvent>()
                .Publish(updateTaskIndicatorDTO);

        }
    }
}
