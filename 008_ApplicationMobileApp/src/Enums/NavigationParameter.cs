/*
 * Lists named navigation parameters as a plain enum with implicit integer values.
 */
namespace Application.MobileApp.Enums
{
    public enum NavigationParameter
    {
        /// <summary>
        /// Values run from zero in declaration order, so Collaborators is 0 and TaskFiltersApplied,
        /// the forty-third member, is 42.
        /// </summary>
        Collaborators,
        ColorFilter,
        ContentType,
        Folders,
        FoldersForProjects,
        FoldersForTasks,
        InvitationsCount,
        IsDeletedAccount,
        IsFolderForEdit,
        IsLoadData,
        IsPersonalTasksVisible,
        IsPersonalView,
        IsPendingView,
        IsPortfolioSelected,
        IsRefreshingData,
        IsNew,
        /// <summary>
        /// Inserting or reordering members changes the numbers of every member after that point,
        /// including any value already stored as an integer.
        /// </summary>
        IsThisSingleOptionVisible,
        IsThisSerieOptionVisible,
        MinDeadline,
        OptionPickerPopupTitle,
        OptionSelectionType,
        OptionsForPicker,
        ParentId,
        ProjectCollaborators,
        ProjectName,
        ProjectId,
        RedirectTo,
        ResourceId,
        SelectedDateRange,
        SelectedDeleteOption,
        SelectedFolder,
        SelectedFolderId,
        SelectedOption,
        SelectedSubFolderOption,
        SelectedPortfolio,
        SelectedProject,
        SelectedRecurrence,
        SelectedSingleDate,
        SelectedSubFolder,
        SelectedTask,
        SelectedUpdateOption,
        Subfolders,
        TaskFiltersApplied
    }
}
