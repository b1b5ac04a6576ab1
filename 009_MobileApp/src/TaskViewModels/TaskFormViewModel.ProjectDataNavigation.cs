/*
 * Handles arrival on the task form. When the navigation parameters carry a selected project, it
 * finds the matching folder, first among the loaded folders and then in the folder list cached in
 * settings, and writes it into the task being edited. It then merges collaborators and refreshes
 * the collaborator list. Without a project, it applies a dashboard project id to the task clone
 * instead. The private handlers at the end pass subtask commands on to their async
 * implementations.
 */
using Application.MobileApp.DTOs;
using Domain.Entities;
using Domain.Enums;
using MobileApp.Common.Models;
using MobileApp.Helpers;
using MobileApp.PageModels.Project;
using MobileApp.ViewModels;
using Prism.Navigation;
using Shared.Constants;
using Shared.DTOs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.TaskViewModels
{
    public partial class TaskFormViewModel : BaseTaskViewModel, INavigationAware
    {
        /// <summary>
        /// Prism calls this after navigation reaches the form. Null parameters do nothing, and
        /// every await resumes on the captured context through ConfigureAwait(true).
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters != null)
            {
                if (parameters.ContainsKey(DataServicesKeys.PROJECT_DATA))
                {
                    var taskDTO = new TaskDTO();

                    var projectDTOSelected = (ProjectDTO)parameters[DataServicesKeys.PROJECT_DATA];

                    // This empty instance never survives: each branch below replaces it with a
                    // lookup result, which may be null.
                    var folderToSet = new FolderForTaskDTO();

                    // The loaded folders are copied into a List so that Find can be used.
                    var folders = AllFoldersItems.ToList();

                    // A project with no parent is looked up directly among the loaded folders; if
                    // it is absent, folderToSet becomes null and the task keeps its project.
                    if (projectDTOSelected.ParentProject is null)
                    {
                        var rootFolder = folders.Find(e => e.Id.Equals(projectDTOSelected.Id));
                        folderToSet = rootFolder;
                    }
                    else
                    {
                        var selectedSubFolder = projectDTOSelected;

                        // Even for a subfolder, the lookup uses the subfolder's own id, so a
                        // subfolder that is also loaded as a top-level folder is used directly.
                        var rootFolder = folders.Find(e => e.Id.Equals(selectedSubFolder.Id));

                        if (rootFolder is not null)
                        {
                            folderToSet = rootFolder;
                        }
                        else
                        {
                            // A subfolder not found among the loaded folders falls back to the
                            // folder list cached as JSON in settings; an empty cache gives null.
                            var allFolder = JsonHelper.ReadFromJson<List<FolderForTaskDTO>>(Settings.AllFolderData);

                            folderToSet = allFolder?.Find(e => e.Id.Equals(selectedSubFolder.Id));
                        }

                        // When the found folder has no Children list, this block is skipped and
                        // only the generic assignments below apply; when none is found, both are skipped.
                        if (folderToSet?.Children is not null)
                        {
                            // The subfolder is added as a child only when no child has its id. For
                            // example, if Children already holds id "B" and the selected subfolder
                            // is "B", nothing is added, so repeated navigation creates no
                            // duplicates.
                            if (!folderToSet.Children.Any(e => e.Id.Equals(selectedSubFolder.Id)))
                            {
                                folderToSet.Children.Add(selectedSubFolder);
                            }

                            selectedTask.SubProjectSelected = selectedSubFolder;
                            // This guarantees the selected subfolder has a non-null Children list
                            // for later use.
                            selectedTask.SubProjectSelected.Children ??= new List<FolderForTaskDTO>();

                            // The selectable projects are narrowed to this single folder. Find
                            // then searches only that top level, so FolderSelected is non-null
                            // only when the folder's own id equals the subfolder's id.
                            ProjectItems = new List<FolderForTaskDTO>{ folderToSet };
                            selectedTask.FolderSelected = ProjectItems.Find(e => e.Id.Equals(selectedSubFolder.Id));

                            selectedTask.Project = selectedSubFolder;

                            taskDTO.ProjectId = folderToSet.Id;
                            taskDTO.Project = folderToSet;
                            taskDTO.Responsable = SelectedTask.Responsable;

                            // Finding a folder for the subfolder marks the task as valid.
                            SelectedTask.IsValid = true;
                        }
                    }

                    // These run for both root and subfolder cases and overwrite FolderSelected and
                    // Project set in the subfolder block with folderToSet; with no folder found the
                    // task keeps its project.
                    if (folderToSet is not null)
                    {
                        selectedTask.FolderSelected = folderToSet;
                        selectedTask.ProjectId = folderToSet.Id;
                        selectedTask.Project = folderToSet;
                        selectedTask.Responsable = SelectedTask.Responsable;
                    }

                    if (selectedTask.Collaborators.IsNotNullOrEmpty())
                    {
                        // The validity flag is saved and restored around the refresh, so it is the
                        // same afterwards whatever SetCollaboratorsListAsync does to it.
                        var validator = selectedTask.IsValid;

                        var allcollaborators = SelectedTask?.Collaborators.ToList();
                        // Ensures a non-null list before it is merged into and handed on.
                        projectDTOSelected.Collaborators ??= new List<CollaboratorDTO>();

                        allcollaborators.AddRangeDistinctTo(projectDTOSelected.Collaborators);

                        // The project's collaborator list is what gets displayed, not the local
                        // copy of the task's collaborators.
                        await SetCollaboratorsListAsync(projectDTOSelected.Collaborators).ConfigureAwait(true);

                        selectedTask.IsValid = validator;
                    }
                    else
                    {
                        // The task has no collaborators here, so a refresh happens only when the
                        // project brings some.
                        if (projectDTOSelected.Collaborators.IsNotNullOrEmpty())
                        {
                            var validator = selectedTask.IsValid;
                            // A null collaborator collection falls back to an empty list, so the
                            // merge never runs on null.
                            var allcollaborators = SelectedTask?.Collaborators?.ToList() ?? new List<CollaboratorDTO>();

                            allcollaborators.AddRangeDistinctTo(projectDTOSelected.Collaborators);

                            await SetCollaboratorsListAsync(projectDTOSelected.Collaborators).ConfigureAwait(true);
                            selectedTask.IsValid = validator;
                        }
                    }
                }
                else
                {
                    // With no project passed in, only a clone that already has a ProjectId can be
                    // moved to the dashboard's project.
                    if (TaskClone?.ProjectId != null)
                    {
                        if (parameters.ContainsKey(TaskConstant.Dashboard.ProjectKey))
                        {
                            // A value that is not a string becomes null through "as", and the
                            // whitespace check below then rejects it.
                            var projectId = parameters[TaskConstant.Dashboard.ProjectKey] as string;
                            if (!string.IsNullOrWhiteSpace(projectId))
                            {
                                // If the id is not in ProjectItems, selectedProject is null and
                                // the clone keeps its project.
                                selectedProject = ProjectItems.Find(e => e.Id.Equals(projectId));
                                if (selectedProject is not null)
                                {
                                    TaskClone.Project = selectedProject;
                                    TaskClone.ProjectId = selectedProject.Id;
                                    TaskClone.FolderSelected = selectedProject;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These handlers let commands that take a TaskDTO await the async subtask operations. Each
        /// simply forwards the subtask and resumes on the captured context.
        /// </summary>
        private async void ExecuteDeleteSubtask(TaskDTO subtask)
        {
            await DeleteSubtaskAsync(subtask).ConfigureAwait(true);
        }

        /// <summary>
        /// Opens the deadline picker for the given subtask.
        /// </summary>
        private async void ExecuteOpenSubtaskDeadlineOptionPicker(TaskDTO subtask)
        {
            await OpenSubtaskDeadlineOptionPickerAsync(subtask).ConfigureAwait(true);
        }

        /// <summary>
        /// Opens the start-date picker for the given subtask.
        /// </summary>
        private async void ExecuteOpenSubtaskStartDateOptionPicker(TaskDTO subtask)
        {
            await OpenSubtaskStartDateOptionPickerAsync(subtask).ConfigureAwait(true);
        }

        private async void ExecuteUpdateSubtask(TaskDTO subtask)
        {
            await UpdateSubtaskAsync(subtask).ConfigureAwait(true);
        }

        /// <summary>
        /// Forwards the subtask so its finish date can be updated.
        /// </summary>
        private async void ExecuteUpdateSubtaskFinishDate(TaskDTO subtask)
        {
            await UpdateSubtaskFinishDateAsync(subtask).ConfigureAwait(true);
        }
    }
}
