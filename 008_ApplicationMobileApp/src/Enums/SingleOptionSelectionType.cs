/*
 * Enumerates eight distinct single-option pickers numbered 0 to 7, plus alias names that share
 * those numbers.
 */
namespace Application.MobileApp.Enums
{
    public enum SingleOptionSelectionType
    {
        FolderForProject,
        FolderForTask,
        RepetitionType,
        Responsable,
        Role,
        TaskTimeFilter,
        FirstHourPicker,
        SecondHourPicker,
        // Names the UI uses for the same choices.
        FolderListSelected = FolderForProject,
        /// <summary>
        /// Folder and ProjectsFolders both equal FolderForProject (0), so comparisons and switch
        /// cases cannot tell these names apart.
        /// </summary>
        Folder = FolderForProject,
        ProjectsFolders = FolderForProject,
        FolderOnSelectedProjectSelected = FolderForTask,
        /// <summary>
        /// Subfolder equals FolderForTask (1), not a separate value; a switch holding both labels
        /// fails to compile as a duplicate case.
        /// </summary>
        Subfolder = FolderForTask,
        RepetitionSelected = RepetitionType,
        Repetition = RepetitionType,
        ResponsableSelected = Responsable,
        RoleSelected = Role,
        TimeFilterSelected = TaskTimeFilter,
        TimeFilter = TaskTimeFilter,
        FirstHourSelected = FirstHourPicker,
        SelectingFirstHour = FirstHourPicker,
        SecondHourSelected = SecondHourPicker,
        SelectingSecondHour = SecondHourPicker
    }
}
