/*
 * Route names for task operations, each equal to its identifier through nameof. They cover
 * creating, deleting and updating tasks tied to a recurrence, and listing personal, assigned,
 * received, project, reminder and today's tasks. They also include a pending count and a
 * finish-date update.
 */
namespace Application.Shared.Routes
{
    public static class TaskRoutes
    {
        public const string CreateNextTaskWithRecurrence = nameof(CreateNextTaskWithRecurrence);
        public const string DeleteTasksByRecurrenceToTaskId = nameof(DeleteTasksByRecurrenceToTaskId);
        public const string GetAllPersonalTasks = nameof(GetAllPersonalTasks);
        public const string GetAssignedTasksByStatus = nameof(GetAssignedTasksByStatus);
        public const string GetPendingTasksCount = nameof(GetPendingTasksCount);
        public const string GetPersonalTasksByProjectIdAndStatus = nameof(GetPersonalTasksByProjectIdAndStatus);
        public const string GetReceivedTasksByStatus = nameof(GetReceivedTasksByStatus);
        public const string GetTasksByProjectId = nameof(GetTasksByProjectId);
        public const string GetTasksByRecurrenceToTaskId = nameof(GetTasksByRecurrenceToTaskId);
        public const string GetTasksIdWithCurrentRecurrence = nameof(GetTasksIdWithCurrentRecurrence);
        public const string GetTasksWithReminder = nameof(GetTasksWithReminder);
        public const string GetTasksForToday = nameof(GetTasksForToday);
        public const string UpdateAllRecurrenceTasks = nameof(UpdateAllRecurrenceTasks);
        public const string UpdatePrincipalPropertiesOfRecurrenceTasks = nameof(UpdatePrincipalPropertiesOfRecurrenceTasks);
        /// <summary>
        /// Same string as SubtaskRoutes.UpdateFinishDate; only the owning class tells the two
        /// apart.
        /// </summary>
        public const string UpdateFinishDate = nameof(UpdateFinishDate);
    }
}
