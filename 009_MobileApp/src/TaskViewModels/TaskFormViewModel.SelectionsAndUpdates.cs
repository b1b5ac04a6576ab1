using System;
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

#if false // another API (TaskGroup, TaskDivisionType, RecurrenceType, DtoParser); UpdateRecurrencyTasksInBatchAsync of TaskFormViewModel.UpdateWithRecurrence.cs is built
        private async Task UpdateAllRecurrenceTasksAsync()
        {
            // Every id in TaskGroup must have a matching task in the Outdated division, or First
            // throws while the loop is being enumerated.
            foreach (var selectedTask in _selectedTask.TaskGroup.Select(e =>
                _selectedTask.Tasks[TaskDivisionType.Outdated].First(e1 => e1.Id.Equals(e))))
            {
                var currentDate = SelectedTask.Deadline;

                // The recurrence type is stored as text, so Enum.Parse throws if the text matches
                // no RecurrenceType name. It is read from SelectedTask, not from the task being
                // updated, so every task in the group gets the same kind of shift.
                switch ((RecurrenceType) Enum.Parse(typeof(RecurrenceType),
                    SelectedTask.Recurrence.Type))
                {
                    case RecurrenceType.Daily:
                        // Shifts from now by the weekday gap. For example, a deadline on a
                        // Wednesday (3) with today a Monday (1) gives 3 + 1 - 1 = 3 days, so the
                        // result is Thursday. The null-forgiving cast throws if Deadline has no
                        // value.
                        currentDate = DateTime.Now.AddDays((int) currentDate?.DayOfWeek! + 1 -
                                                           (int) DateTime.Now.DayOfWeek);
                        break;
                    case RecurrenceType.Monthly:
                        // Shifts from now by the day-of-year gap plus one. For example, a deadline
                        // on day 40 with today on day 30 gives 40 + 1 - 30 = 11 days ahead. The
                        // year of the deadline is ignored.
                        currentDate = DateTime.Now.AddDays((int) currentDate?.DayOfYear! + 1 -
                                                           (int) DateTime.Now.DayOfYear);
                        break;
                    case RecurrenceType.Weekly:
                        // The loop ends only when the weekday of currentDate equals today's
                        // weekday, and each pass recomputes from DateTime.Now.
                        while ((int) currentDate?.DayOfWeek! != (int) DateTime.Now.DayOfWeek)
                        {
                            currentDate = DateTime.Now.AddDays((int) currentDate?.DayOfWeek! + 1 -
                                                               (int) DateTime.Now.DayOfWeek);
                        }

                        break;
                    case RecurrenceType.Yearly:
                        // Yearly uses the same day-of-year formula as Monthly, so both produce the
                        // same date for the same deadline.
                        currentDate = DateTime.Now.AddDays((int) currentDate?.DayOfYear! + 1 -
                                                           (int) DateTime.Now.DayOfYear);
                        break;
                }

                selectedTask.Deadline = currentDate;
                // UpdateType must already hold the mode that was just saved, because the parser
                // reads it here.
                DtoParser.Parse(UpdateType, selectedTask, SelectedTask);
            }
        }

#endif

#if false // another API (FolderRepository, RecurrenceRepository, ProjectStageDTO, StageSetup); the form takes its options from the lists (OnNavigatedTo)
        private async Task UpdateOptionsAsync()
        {
            var userId = UserConfigurations.Id;

            // ConfigureAwait(true) keeps the continuation on the UI thread, because the
            // collections filled here are bound to the view.
            _foldersForTask = (await UnitOfWork.FolderRepository.GetFoldersToLoadOnFormPageAsync().ConfigureAwait(true))
                .ToObservableCollection();

            // The personal folder is always inserted at index 0 and uses the fixed
            // PersonalTasksId. Its single pre-assigned stage lets a task exist without a shared
            // folder, with the current user as responsible.
            _foldersForTask.Insert(0,
                new FolderForTaskDTO
                {
                    Id = FolderForTaskDTO.PersonalTasksId,
                    IsCollaborator = true,
                    Name = "Personal",
                    PortfolioName = "TAREAS",
                    ProjectStages =
                        new ObservableCollection<ProjectStageDTO>
                        {
                            new ProjectStageDTO
                            {
                                StageLabel = Application.Shared.Setup.StageSetup.PreAssigned,
                                StageName =
                                    Application.Shared.Setup.StageSetup.Names[
                                        Application.Shared.Setup.StageSetup.PreAssigned]
                            }
                        },
                    ResponsableName = UserConfigurations.Name
                });

            _selectedSubFolder = _foldersForTask.First(e => e.Id.Equals(FolderForTaskDTO.PersonalTasksId));

            // RecurrenceTypeOptions is only appended to, so each call adds another copy of the
            // recurrence options.
            _recurrenceType = (await UnitOfWork.RecurrenceRepository.GetAllAsync().ConfigureAwait(true))
                .ToObservableCollection();

            RecurrenceTypeOptions.AddRange(
                _recurrenceType.Select(r => new SingleOptionDTO {Option = r.Type, Id = r.Id})
                    .ToObservableCollection());

            // Folders the user collaborates on come first, including the personal one. Folders the
            // user does not collaborate on are appended after them.
            FolderOptions.ReplaceRange(_foldersForTask
                .Where
                (
                    e => e.IsCollaborator
                )
                .ToObservableCollection());

            // SelectedTask.FolderId must be one of the loaded folders, or First throws. The folder
            // is resolved before the non-collaborator folders are appended to the options.
            SelectedSubFolder = _foldersForTask.First(e => e.Id.Equals(SelectedTask.FolderId));

            FolderOptions.AddRange(_foldersForTask.Where(e => !e.IsCollaborator).ToObservableCollection());

            // Start and deadline both reset to today here, so any values set before this call are
            // overwritten. Callers in Update, Duplicate and View therefore set the dates after
            // this call.
            SelectedStartDate = DateTime.Now.Date;
            SelectedDeadline = SelectedStartDate;
        }
#endif

#if false // repeat UpdateTheSubtaskAsync and UpdateSubtaskIsFinishedStateAsync of TaskFormViewModel.UpdateTask.cs, which the build keeps
        private async Task UpdateSubtaskAsync(SubtaskDTO subtask)
        {
            // The IsBusy guard drops a second tap while a request is running. Every early return
            // must clear IsBusy, or the form stays locked.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // The spinner is switched on before validation, so the invalid path has to switch it
            // off again.
            subtask.SetPrincipalActivityIndicatorVisibility(true);

            if (!IsValidSubtask(subtask))
            {
                IsBusy = false;
                subtask.SetPrincipalActivityIndicatorVisibility(false);
                return;
            }

            var token = await GetToken().ConfigureAwait(true);

            var getResponse = await UnitOfWork
                .SubtaskRepository.UpdateAsync(new UpdateSubtaskRequest(subtask.Deadline,
                    subtask.Description, subtask.Id, subtask.StartDate, SelectedTask.Id, subtask.Title), token)
                .ConfigureAwait(true);

            if (!getResponse.Item1.Equals(APIResponseCodeType.Ok))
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

        private async Task UpdateSubtaskFinishDateAsync(SubtaskDTO subtask)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            var token = await GetToken().ConfigureAwait(true);

            var getResponse = await UnitOfWork
                .SubtaskRepository.UpdateFinishDateAsync(new UpdateFinishDateInSubtaskRequest(subtask.Id), token)
                .ConfigureAwait(true);

            if (!getResponse.Item1.Equals(APIResponseCodeType.Ok))
            {
                IsBusy = false;
                ToastMessage = "Por el momento no es posible actualizar el estado de la subtarea";
                ShowDangerToast();
                return;
            }

            // The server call switches the finished state, and the local value mirrors it only
            // after success. A null value becomes now, and a set value is cleared.
            subtask.FinishDate = subtask.FinishDate == null ? DateTime.Now : (DateTime?) null;
            subtask.Refresh();

            IsBusy = false;
            ToastMessage = "Subtarea actualizada correctamente";
            ShowSuccessToast();
        }
#endif

#if false // another API (CommandInvoker, TaskTagsStrategy, GetTaskRequest, ListTasksResponse, UpdateTaskFolderEvent); UpdateTaskAsync and UpdateIsFinishedStateAsync of TaskFormViewModel.UpdateTask.cs are built
        private async Task UpdateTaskAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            SelectedTask.SetPrincipalActivityIndicatorVisibility(true);

            if (!IsValidTask())
            {
                IsBusy = false;
                SelectedTask.SetPrincipalActivityIndicatorVisibility(false);
                return;
            }

            var token = await GetToken().ConfigureAwait(true);

            // A group with more than one task is saved as a series, and any other group as a
            // single task.
            var taskFolder = CommandInvoker.Execute(_selectedTask.TaskGroup.Count > 1 ? UpdateType.ASeriesOfTasks : UpdateType.ASingleTask,
                SelectedTask,
                SelectedTask.Responsable, SelectedTask.Ends, SelectedTask.Starts,
                new TaskTagsStrategy(SelectedTask.TaskTagsText),
                SelectedTask.Description, SelectedTask.FolderId, SelectedTask.Title, SelectedRecurrence.Id,
                SelectedTask.Id, SelectedTask.BacklogPriorityStatus, SelectedTask.PriorityStatus, SelectedTask.Progress,
                SelectedTask.Size, SelectedTask.CreatorId, SelectedTask.Watchers, SelectedTask.ArchiveDate,
                SelectedTask.ArchiveReason, SelectedTask.FinishDate, SelectedTask.CancelDate, SelectedTask.CancelReason);

            var getResponse =
                await UnitOfWork.TaskRepository.UpdateAsync(taskFolder, token).ConfigureAwait(true);

            // A task whose archive reason is AlMomento is reported as an error even when the
            // server returned Ok. The message shown depends on the size of the group.
            if (taskFolder.ArchiveReason.Id.Equals(ArchiveReason.AlMomento) || !getResponse.Item1.Equals(APIResponseCodeType.Ok))
            {
                IsBusy = false;

                SelectedTask.SetPrincipalActivityIndicatorVisibility(false);

                if (taskFolder.ArchiveReason.Id.Equals(ArchiveReason.AlMomento))
                {
                    ToastMessage = _selectedTask.TaskGroup.Count > 1 ? "No es posible finalizar mas de una tarea al mismo tiempo" : "La tarea ya esta finalizada";
                }
                else
                {
                    ToastMessage = "Por el momento no es posible actualizar la tarea";
                }

                ShowDangerToast();

                return;
            }

            // The rest of the recurrence group is moved only after the main task has been saved.
            UpdateType = _selectedTask.TaskGroup.Count > 1 ? UpdateType.ASeriesOfTasks : UpdateType.ASingleTask;
            await UpdateAllRecurrenceTasksAsync().ConfigureAwait(true);

            IsBusy = false;
            SelectedTask.SetPrincipalActivityIndicatorVisibility(false);

            ToastMessage = "Tarea guardada correctamente";
            ShowSuccessToast();

            // The container is resolved here to publish the change, so other screens can refresh
            // the edited task.
            var eh = Prism.PrismApplicationBase.Current.Container.Resolve<IEventAggregator>();

            eh.GetEvent<UpdateTaskFolderEvent>().Publish(SelectedTask);
        }

        private async Task UpdateTypeAsync(UpdateType updateType)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            SelectedTask.SetPrincipalActivityIndicatorVisibility(true);

            if (!IsValidTask())
            {
                IsBusy = false;
                SelectedTask.SetPrincipalActivityIndicatorVisibility(false);
                return;
            }

            var token = await GetToken().ConfigureAwait(true);

            var taskFolder = CommandInvoker.Execute(updateType, SelectedTask,
                SelectedTask.Responsable, SelectedTask.Ends, SelectedTask.Starts,
                new TaskTagsStrategy(SelectedTask.TaskTagsText),
                SelectedTask.Description, SelectedTask.FolderId, SelectedTask.Title, SelectedRecurrence.Id,
                SelectedTask.Id, SelectedTask.BacklogPriorityStatus, SelectedTask.PriorityStatus, SelectedTask.Progress,
                SelectedTask.Size, SelectedTask.CreatorId, SelectedTask.Watchers, SelectedTask.ArchiveDate,
                SelectedTask.ArchiveReason, SelectedTask.FinishDate, SelectedTask.CancelDate, SelectedTask.CancelReason);
            
            var getResponse =
                await UnitOfWork.TaskRepository.UpdateAsync(taskFolder, token).ConfigureAwait(true);
            
            if (!getResponse.Item1.Equals(APIResponseCodeType.Ok))
            {
                IsBusy = false;
                SelectedTask.SetPrincipalActivityIndicatorVisibility(false);
                ToastMessage = "Por el momento no es posible actualizar la tarea";
                ShowDangerToast();
                return;
            }

            IsBusy = false;
            // UpdateType is stored before UpdateAllRecurrenceTasksAsync, because that method reads
            // it for each task.
            UpdateType = updateType;

            await UpdateAllRecurrenceTasksAsync().ConfigureAwait(true);

            SelectedTask.SetPrincipalActivityIndicatorVisibility(false);

            ToastMessage = "Tarea guardada correctamente";
            ShowSuccessToast();

            var eh = Prism.PrismApplicationBase.Current.Container.Resolve<IEventAggregator>();

            eh.GetEvent<UpdateTaskFolderEvent>().Publish(SelectedTask);
        }

        private async Task UpdateTaskFinishDateAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // The token is fetched inline for this Total request.
            var getResponse = await UnitOfWork.TaskRepository.GetAsync(new GetTaskRequest(GetTaskType.Total, GetIdType.Task, SelectedTask.Id), await GetToken().ConfigureAwait(true)).ConfigureAwait(true);

            if (!getResponse.Item1.Equals(APIResponseCodeType.Ok))
            {
                IsBusy = false;
                
                // On failure, the second item of the response is cast to string and appended to
                // the message.
                ToastMessage = $"Por el momento no es posible cancelar la tarea {(string) getResponse.Item2}";
                
                ShowDangerToast();
                
                return;
            }

            // Counting the id of the current task makes it part of the group size used below.
            var taskGroupCount = _selectedTask.TaskGroup.Count(e => !SelectedTask.Id.Equals(e)) + 1;

            // The count already includes SelectedTask.Id at this point, so a group that was empty
            // before counts as 1 and gives ASingleTask. An unfinished task with other group
            // members becomes a batch. A finished task becomes a series only when today is later
            // than the day its finish date was last updated; otherwise it stays single.
            UpdateType updateType =

                SelectedTask.FinishDate == null ? (taskGroupCount > 1 ? UpdateType.ABatchOfTasks: UpdateType.ASingleTask ): 
                    DateTime.Now.Date > SelectedTask.FinishDate.LastUpdate.Value.Date ? UpdateType.ASeriesOfTasks :
                    UpdateType.ASingleTask;

            switch (updateType)
            {
                case UpdateType.ASingleTask:
                    {
                        var getCurrentTaskResponse =
                            await UnitOfWork.TaskRepository.GetAsync(new GetTaskRequest(GetTaskType.NotFinished,
                                GetIdType.Task, SelectedTask.Id),
                                await GetToken().ConfigureAwait(true));

                        if (!getCurrentTaskResponse.Item1.Equals(APIResponseCodeType.Ok))
                        {
                            IsBusy = false;
                            ToastMessage =
                                $"Por el momento no es posible actualizar la tarea {(string)getCurrentTaskResponse.Item2}";
                            ShowDangerToast();
                            return;
                        }

                        var responseInListCurrentTask =
                            JsonHelpers.Deserialize<ListTasksResponse>((string)getCurrentTaskResponse.Item2);

                        // The NotFinished response must contain at least one InProgress task, or
                        // First throws.
                        var currentTask = responseInListCurrentTask.Tasks[TaskDivisionType.InProgress].First();

                        var currentTaskDTO = new TaskDTO(responseInListCurrentTask);

                        var otherTasks = currentTaskDTO.TaskGroup.Select(e =>
                            currentTaskDTO.Tasks[TaskDivisionType.InProgress].First(e1 => e1.Id.Equals(e)));

                        currentTaskDTO = DtoParser.Parse(currentTask, currentTaskDTO);

                        foreach (var otherTask in otherTasks)
                        {
                            var getTaskResponse =
                                await UnitOfWork.TaskRepository.GetAsync(new GetTaskRequest(GetTaskType.Total,
                                    GetIdType.Task, otherTask.Id), await GetToken().ConfigureAwait(true));

                            if (!getTaskResponse.Item1.Equals(APIResponseCodeType.Ok))
                            {
                                IsBusy = false;
                                ToastMessage =
                                    $"Por el momento no es posible actualizar la tarea {(string)getTaskResponse.Item2}";
                                ShowDangerToast();
                                return;
                            }

                            var response = JsonHelpers.Deserialize<GetTaskResponse>((string)getTaskResponse.Item2);

                            var responseDTO = new TaskDTO(response);

                            var changesArray = DtoParser.Parse(currentTaskDTO, responseDTO);

                            // The backlog folder and its stage come from the task that was opened,
                            // not from the task fetched in the loop. Some folder must have a
                            // backlog stage, or First throws.
                            var backlogFolder = _selectedTask.TasksFolder.Select(e => e.Folder)
                                .First(e => e.FolderStages.Any(e1 => e1.IsOnBacklog));

                            var backlogFolderStage = _selectedTask.TasksFolder.Select(e => e.Folder)
                                .First(e => e.FolderStages.Any(e1 => e1.IsOnBacklog))
                                .FolderStages.First(e => e.IsOnBacklog);

                            var backlogFolderDTO =
                                Application.MobileApp.Helpers.DtoParserExtensions.Parse(backlogFolder, backlogFolderStage);

                            // This takes the first stage in which the fetched task's responsible
                            // person has view permission. folderTask below must resolve to the
                            // folder that owns that same stage.
                            var folderStageTask = responseDTO.TasksFolder.Select(e => e.Folder)
                                .SelectMany(e => e.FolderStages).First(e =>
                                    e.StagePermission.Any(e1 =>
                                        e1.CollaboratorId.Equals(responseDTO.Responsable.Id) && e1.View));

                            var folderTask = responseDTO.TasksFolder.Select(e => e.Folder)
                                .First(e => e.FolderStages.Any(e1 =>
                                    e1.StagePermission.Any(e2 =>
                                        e2.CollaboratorId.Equals(responseDTO.Responsable.Id) && e2.View)));

                            var folderStageDTO =
                                Application.MobileApp.Helpers.DtoParserExtensions.Parse(folderTask, folderStageTask);

                            // SelectedTask is replaced on every pass, so after the loop it holds
                            // the last task that was fetched. The FinishDate read further down
                            // comes from that task.
                            SelectedTask = responseDTO;

                            bool endsDiffers = false; bool startsDiffers = false;

                            // The parser fills each slot with a marker string only when that field
                            // differs. The calendar is notified only when the start date or the
                            // end date changed.
                            if (changesArray[(int)TaskChanges.Ends] =="End")
                            {
                                endsDiffers = true;
                            }
                            
                            if (changesArray[(int)TaskChanges.Start] == "Start")
                            {
                                startsDiffers = true;
                            }

                            if ( endsDiffers || startsDiffers)
                            {
                                var eventAggregator =
                                    Prism.PrismApplicationBase.Current.Container.Resolve<IEventAggregator>();

                                var updatedDateEvent =
                                    new UpdateCalendarEventDTO(changesArray, responseDTO, folderDTO: folderStageDTO ,backlogFolderDTO: backlogFolderDTO);

                                eventAggregator.GetEvent<UpdateCalendarEvent>().Publish(updatedDateEvent);
                            }
                        }

                        var forwardedTask = responseInListCurrentTask.Tasks[TaskDivisionType.InProgress].First();

                        var task = new TaskDTO(responseInListCurrentTask);
                        task = DtoParser.Parse(forwardedTask, task);

                        // This value is overwritten a few lines below by DateTime.Now, so the
                        // saved finish date always carries the current time.
                        task.FinishDate = SelectedTask.FinishDate.LastUpdate == null ? DateTime.Now.Date : SelectedTask.FinishDate.LastUpdate.Value.Date;

                        if (task.LastTime != null)
                        {
                            // When LastTime is set, it becomes ActualTime and is then cleared. The
                            // ?? fallback cannot apply, because LastTime is non-null inside this
                            // block.
                            task.ActualTime = task.LastTime ?? DateTime.Now;

                            task.LastTime = null;
                        }

                        task.FinishDate = DateTime.Now;

                        var getUpdatedTaskResponse =
                            await UnitOfWork.TaskRepository.UpdateAsync(task, await GetToken().ConfigureAwait(true));

                        break;
                    }

                case UpdateType.ASeriesOfTasks:
                    {

                        var getTasksResponse =
                            await UnitOfWork.TaskRepository.GetAsync(new GetTaskRequest(GetTaskType.NotFinished, GetIdType.Task, SelectedTask.Id), await GetToken().ConfigureAwait(true));

                        if (!getTasksResponse.Item1.Equals(APIResponseCodeType.Ok))
                        {
                            IsBusy = false;
                            ToastMessage =
                                $"Por el momento no es posible actualizar la tarea {(string)getTasksResponse.Item2}";
                            ShowDangerToast();
                            return;
                        }

                        var responseInList =
                            JsonHelpers.Deserialize<ListTasksResponse>((string) getTasksResponse.Item2);


                        var currentTask = responseInList.Tasks[TaskDivisionType.InProgress].First();
                        var task = new TaskDTO(responseInList);
                        task = DtoParser.Parse(currentTask, task);

                        // Union merges the server's group with the local group and drops duplicate
                        // ids.
                        task.TaskGroup = task.TaskGroup.Union(_selectedTask.TaskGroup).ToList();

                        task.FinishDate = SelectedTask.FinishDate.LastUpdate == null ? DateTime.Now.Date : SelectedTask.FinishDate.LastUpdate.Value.Date;

                        if (task.LastTime != null)
                        {
                            task.ActualTime = task.LastTime ?? DateTime.Now;

                            task.LastTime = null;
                        }

                        task.FinishDate = DateTime.Now;

                        var getUpdatedTaskResponse =
                            await UnitOfWork.TaskRepository.UpdateAsync(task, await GetToken().ConfigureAwait(true));

                        break;
                    }

                case UpdateType.ABatchOfTasks:
                    {
                        // The batch branch requests the unfinished tasks and reads them as a task
                        // list.
                        var getCurrentTaskResponse =
                            await UnitOfWork.TaskRepository.GetAsync(new GetTaskRequest(GetTaskType.NotFinished,
                                GetIdType.Task, SelectedTask.Id),
                                await GetToken().ConfigureAwait(true));

                        if (!getCurrentTaskResponse.Item1.Equals(APIResponseCodeType.Ok))
                        {
                            IsBusy = false;
                            ToastMessage =
                                $"Por el momento no es posible actualizar la tarea {(string)getCurrentTaskResponse.Item2}";
                            ShowDangerToast();
                            return;
                        }

                        var responseInListCurrentTask =
                            JsonHelpers.Deserialize<ListTasksResponse>((string)getCurrentTaskResponse.Item2);

                        var currentTask = responseInListCurrentTask.Tasks[TaskDivisionType.InProgress].First();

                        var currentTaskDTO = new TaskDTO(responseInListCurrentTask);

                        var newTask = new TaskDTO(responseInListCurrentTask);
                        newTask = DtoParser.Parse(currentTask, newTask);

                        var otherTasks = currentTaskDTO.TaskGroup.Select(e =>
                            currentTaskDTO.Tasks[TaskDivisionType.InProgress].First(e1 => e1.Id.Equals(e)));

                        currentTaskDTO = DtoParser.Parse(currentTask, currentTaskDTO);

                        foreach (var otherTask in otherTasks)
                        {
                            var getTaskResponse =
                                await UnitOfWork.TaskRepository.GetAsync(new GetTaskRequest(GetTaskType.Total,
                                    GetIdType.Task, otherTask.Id), await GetToken().ConfigureAwait(true));

                            if (!getTaskResponse.Item1.Equals(APIResponseCodeType.Ok))
                            {
                                IsBusy = false;
                                ToastMessage =
                                    $"Por el momento no es posible actualizar la tarea {(string) getTaskResponse.Item2}";
                                ShowDangerToast();
                                return;
                            }

                            var response = JsonHelpers.Deserialize<GetTaskResponse>((string)getTaskResponse.Item2);

                            var responseDTO = new TaskDTO(response);

                            // The && binds tighter than ||, so a task matches if it has the same
                            // deadline day, or if the new deadline falls inside its Starts..Ends
                            // range. For example, with a new deadline on the 10th and a task
                            // running from the 8th to the 12th, the task matches. Every LastUpdate
                            // used here must have a value, or .Value throws.
                            if (newTask.Deadline.LastUpdate.Value.Date == responseDTO.Deadline.LastUpdate.Value.Date || newTask.Deadline.LastUpdate.Value.Date <= responseDTO.Ends.LastUpdate.Value.Date && newTask.Deadline.LastUpdate.Value.Date >= responseDTO.Starts.LastUpdate.Value.Date)
                            {
                                var changesArray = DtoParser.Parse(currentTaskDTO, responseDTO);

                                var backlogFolder = _selectedTask.TasksFolder.Select(e => e.Folder)
                                .First(e => e.FolderStages.Any(e1 => e1.IsOnBacklog));

                                var backlogFolderStage = _selectedTask.TasksFolder.Select(e => e.Folder)
                                    .First(e => e.FolderStages.Any(e1 => e1.IsOnBacklog))
                                    .FolderStages.First(e => e.IsOnBacklog);

                                var backlogFolderDTO =
                                    Application.MobileApp.Helpers.DtoParserExtensions.Parse(backlogFolder, backlogFolderStage);

                                var folderStageTask = responseDTO.TasksFolder.Select(e => e.Folder)
                                    .SelectMany(e => e.FolderStages).First(e =>
                                        e.StagePermission.Any(e1 =>
                                            e1.CollaboratorId.Equals(responseDTO.Responsable.Id) && e1.View));

                                var folderTask = responseDTO.TasksFolder.Select(e => e.Folder)
                                    .First(e => e.FolderStages.Any(e1 =>
                                        e1.StagePermission.Any(e2 =>
                                            e2.CollaboratorId.Equals(responseDTO.Responsable.Id) && e2.View)));

                                var folderStageDTO =
                                    Application.MobileApp.Helpers.DtoParserExtensions.Parse(folderTask, folderStageTask);

                                SelectedTask = responseDTO;
                                
                                bool endsDiffers = false; bool startsDiffers = false;

                                if (changesArray[(int)TaskChanges.Ends] == "End")
                                {
                                    endsDiffers = true;
                                }

                                if (changesArray[(int)TaskChanges.Start] == "Start")
                                {
                                    startsDiffers = true;
                                }

                                if (endsDiffers || startsDiffers)
                                {
                                    var eventAggregator =
                                        Prism.PrismApplicationBase.Current.Container.Resolve<IEventAggregator>();

                                    var updatedDateEvent =
                                        new UpdateCalendarEventDTO(changesArray, responseDTO, folderDTO: folderStageDTO, backlogFolderDTO: backlogFolderDTO);

                                    eventAggregator.GetEvent<UpdateCalendarEvent>().Publish(updatedDateEvent);

                                }

                            }
                        }

                        var forwardedTask = responseInListCurrentTask.Tasks[TaskDivisionType.InProgress].First();

                        var task = new TaskDTO(responseInListCurrentTask);
                        task = DtoParser.Parse(forwardedTask, task);

                        task.FinishDate = SelectedTask.FinishDate.LastUpdate == null ? DateTime.Now.Date : SelectedTask.FinishDate.LastUpdate.Value.Date;

                        if (task.LastTime != null)
                        {
                            task.ActualTime = task.LastTime ?? DateTime.Now;

                            task.LastTime = null;
                        }

                        task.FinishDate = DateTime.Now;

                        var getUpdatedTaskResponse =
                            await UnitOfWork.TaskRepository.UpdateAsync(task, await GetToken().ConfigureAwait(true));

                        break;
                    }
            }

            IsBusy = false;
        }
#endif

        private void ValidateDeadLine()
        {
            // For example, a start date tomorrow pulls the deadline to tomorrow. A start date of
            // today with a deadline of yesterday moves the deadline to today. Any other case
            // leaves the deadline as it is.
            _minDeadline = SelectedStartDate;

            if (_minDeadline > DateTime.Now.Date)
            {
                SelectedDeadline = SelectedStartDate;
            }

            else if(SelectedDeadline < SelectedStartDate)
            {
                SelectedDeadline = DateTime.Now.Date;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

#if false // the form of another API (StateOfView, UpdateOptionsAsync, Starts/Deadline.LastUpdate, FolderForTaskDTO.PersonalTasksId); the built OnNavigatedTo is in TaskFormViewModel.Navigation.cs
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Coming back from a child page keeps the loaded form and whatever the user has
            // already edited.
            if (parameters.GetNavigationMode().Equals(NavigationMode.Back))
            {
                return;
            }

            IsBusy = true;

            switch (SelectedTask.StateOfView)
            {
                case StateOfView.Create:
                    // UpdateOptionsAsync, called next, resets the deadline to today, which
                    // replaces the value set here.
                    SelectedFolderOption = SelectSubFolder;
                    SelectedDeadline = DateTime.Now.Date.AddDays(1);

                    await UpdateOptionsAsync().ConfigureAwait(true);

                    // A new task defaults to the first recurrence type returned by the repository,
                    // which must not be empty.
                    SelectedTask.RecurrenceId = _recurrenceType.First().Id;

                    await UpdateSubtasksAsync().ConfigureAwait(true);

                    await UpdateCommentsAsync().ConfigureAwait(true);
                    break;

                case StateOfView.Update:

                    // Options must load first, because the folder and recurrence lookups below
                    // read the lists filled there.
                    await UpdateOptionsAsync().ConfigureAwait(true);

                    await UpdateSubtasksAsync().ConfigureAwait(true);

                    await UpdateCommentsAsync().ConfigureAwait(true);

                    SelectedFolderOption = UpdateSubFolder;
                    SelectedStartDate = SelectedTask.Starts.LastUpdate?.Date;
                    SelectedDeadline = SelectedTask.Deadline.LastUpdate?.Date;

                    SelectedReminderTime = SelectedTask.Notification.LastUpdate;

                    SelectedRecurrence = _recurrenceType.First(e => e.Id.Equals(SelectedTask.RecurrenceId));

                    // The personal folder always counts as selected, even though it comes from no
                    // repository.
                    IsSubfolderSelected =
                        SelectedTask.FolderId.Equals(Application.MobileApp.DTOs.FolderForTaskDTO.PersonalTasksId) ||
                        _foldersForTask.Select(e => e.Id).Contains(SelectedTask.FolderId);

                    if (IsSubfolderSelected)
                    {
                        // The lookup uses FolderOptions, which includes the personal folder and
                        // non-collaborator folders. The responsible person must be a collaborator
                        // of the chosen folder.
                        _selectedSubFolder =
                            FolderOptions.First(e => e.Id.Equals(SelectedTask.FolderId));

                        SelectedResponsable =
                            _selectedSubFolder.Collaborators.First(e => e.Id.Equals(SelectedTask.ResponsableId));

                        SelectedSubfolderText = SelectedSubFolder.Name;
                    }

                    // The reminder is split into a date part and a full value, and both are
                    // cleared when no reminder exists.
                    if (SelectedReminderTime != null)
                    {
                        SelectedTask.ReminderDate = SelectedReminderTime.Value.Date;
                        SelectedTask.ReminderTime = SelectedReminderTime.Value;
                    }
                    else
                    {
                        SelectedTask.ReminderDate = null;
                        SelectedTask.ReminderTime = null;
                    }

                    break;

                case StateOfView.Duplicate:

                    await UpdateOptionsAsync().ConfigureAwait(true);

                    // Removed subtasks on a duplicate are flagged as not removable. A new handler
                    // is attached on each forward navigation in this mode.
                    SelectedTask.Subtasks.CollectionChanged += ((e, e1) =>
                    {
                        if (e1.Action.Equals(NotifyCollectionChangedAction.Remove))
                        {
                            foreach (var oldItem in e1.OldItems)
                            {
                                ((SubtaskDTO) oldItem).IsAbleToRemove = false;
                            }
                        }
                    });

                    // The navigation must carry an "additionalData" parameter, or First throws.
                    // Tasks that are already finished take their subtasks from GetSubtaskAsync.
                    if (parameters.First(e => e.Key.Equals("additionalData")).Value.Equals("TasksFinishedView"))
                    {
                        await GetSubtaskAsync().ConfigureAwait(true);
                    }
                    else
                    {
                        await UpdateSubtasksAsync().ConfigureAwait(true);
                    }

                    await UpdateCommentsAsync().ConfigureAwait(true);

                    SelectedFolderOption = UpdateSubFolder;
                    SelectedStartDate = SelectedTask.Starts.LastUpdate?.Date;
                    SelectedDeadline = SelectedTask.Deadline.LastUpdate?.Date;
                    SelectedReminderTime = SelectedTask.Notification.LastUpdate;
                    SelectedRecurrence = _recurrenceType.First(e => e.Id.Equals(SelectedTask.RecurrenceId));

                    IsSubfolderSelected =
                        SelectedTask.FolderId.Equals(Application.MobileApp.DTOs.FolderForTaskDTO.PersonalTasksId) ||
                        _foldersForTask.Select(e => e.Id).Contains(SelectedTask.FolderId);

                    if (IsSubfolderSelected)
                    {
                        _selectedSubFolder =
                            FolderOptions.First(e => e.Id.Equals(SelectedTask.FolderId));

                        SelectedResponsable =
                            _selectedSubFolder.Collaborators.First(e => e.Id.Equals(SelectedTask.ResponsableId));

                        SelectedSubfolderText = SelectedSubFolder.Name;
                    }

                    if (SelectedReminderTime != null)
                    {
                        SelectedTask.ReminderDate = SelectedReminderTime.Value.Date;
                        SelectedTask.ReminderTime = SelectedReminderTime.Value;
                    }
                    else
                    {
                        SelectedTask.ReminderDate = null;
                        SelectedTask.ReminderTime = null;
                    }

                    break;


                case StateOfView.View:

                    await UpdateOptionsAsync().ConfigureAwait(true);

                    await UpdateSubtasksAsync().ConfigureAwait(true);

                    await UpdateCommentsAsync().ConfigureAwait(true);

                    SelectedFolderOption = UpdateSubFolder;
                    SelectedStartDate = SelectedTask.Starts.LastUpdate?.Date;
                    SelectedDeadline = SelectedTask.Deadline.LastUpdate?.Date;

                    SelectedReminderTime = SelectedTask.Notification.LastUpdate;

                    SelectedRecurrence = _recurrenceType.First(e => e.Id.Equals(SelectedTask.RecurrenceId));

                    IsSubfolderSelected =
                        SelectedTask.FolderId.Equals(Application.MobileApp.DTOs.FolderForTaskDTO.PersonalTasksId) ||
                        _foldersForTask.Select(e => e.Id).Contains(SelectedTask.FolderId);

                    if (IsSubfolderSelected)
                    {
                        _selectedSubFolder =
                            FolderOptions.First(e => e.Id.Equals(SelectedTask.FolderId));

                        SelectedResponsable =
                            _selectedSubFolder.Collaborators.First(e => e.Id.Equals(SelectedTask.ResponsableId));

                        SelectedSubfolderText = SelectedSubFolder.Name;
                    }

                    if (SelectedReminderTime != null)
                    {
                        SelectedTask.ReminderDate = SelectedReminderTime.Value.Date;
                        SelectedTask.ReminderTime = SelectedReminderTime.Value;
                    }
                    else
                    {
                        SelectedTask.ReminderDate = null;
                        SelectedTask.ReminderTime = null;
                    }

                    break;
            }

            IsBusy = false;
        }
#endif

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
