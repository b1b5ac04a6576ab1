using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Application.MobileApp.DTOs;
using Application.Platform.Colors;
using Domain.Enums;
using MobileApp.ViewModels;
using Prism.Navigation;

namespace MobileApp.TaskViewModels
{
    /// <summary>
    /// The form's start against this API: it takes its folders and responsables from the list it was opened from
    /// (the original OnNavigatedTo, written against another API, stays left out in TaskFormViewModel.SelectionsAndUpdates.cs).
    /// </summary>
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware
    {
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
    }
}
