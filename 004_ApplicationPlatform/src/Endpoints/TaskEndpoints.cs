/*
 * URLs for task actions under /api/Task/, each rebuilt from AppConfigurations.APIUri on every
 * read. Besides single-task create, update, delete and finish-date routes, it groups queries by
 * owner, project or status, and a set of routes that act on the tasks linked to one
 * RecurrenceToTask record.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public static class TaskEndpoints
    {
        public static string Create => $"{Configuration.APIUri}/api/Task/Create";

        public static string DeleteById => $"{Configuration.APIUri}/api/Task/DeleteById";

        /// <summary>
        /// The property name is shorter than its route: it builds DeleteTasksByRecurrenceToTaskId.
        /// </summary>
        public static string DeleteByRecurrenceToTaskId => $"{Configuration.APIUri}/api/Task/DeleteTasksByRecurrenceToTaskId";

        public static string GetAllPersonalTasks => $"{Configuration.APIUri}/api/Task/GetAllPersonalTasks";

        public static string GetAssignedTaksByStatus => $"{Configuration.APIUri}/api/Task/GetAssignedTasksByStatus";

        public static string GetPersonalTasksByProjectIdAndStatus => $"{Configuration.APIUri}/api/Task/GetPersonalTasksByProjectIdAndStatus";

        public static string GetReceivedTaksByStatus => $"{Configuration.APIUri}/api/Task/GetReceivedTasksByStatus";

        public static string GetTasksByProjectId => $"{Configuration.APIUri}/api/Task/GetTasksByProjectId";

        public static string GetTasksByRecurrenceToTaskId => $"{Configuration.APIUri}/api/Task/GetTasksByRecurrenceToTaskId";

        public static string Update => $"{Configuration.APIUri}/api/Task/Update";

        /// <summary>
        /// There are two bulk updates for recurring tasks: this one covers all of them, and the
        /// next covers only their principal properties.
        /// </summary>
        public static string UpdateAllRecurrenceTasks => $"{Configuration.APIUri}/api/Task/UpdateAllRecurrenceTasks";

        public static string UpdatePrincipalPropertiesOfRecurrenceTasks => $"{Configuration.APIUri}/api/Task/UpdatePrincipalPropertiesOfRecurrenceTasks";

        public static string UpdateFinishDate => $"{Configuration.APIUri}/api/Task/UpdateFinishDate";
    }
}
