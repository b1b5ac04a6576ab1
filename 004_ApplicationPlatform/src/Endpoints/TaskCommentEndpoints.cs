/*
 * URLs for creating, deleting and listing a task's comments, rebuilt from AppConfigurations.APIUri
 * under /api/TaskComment/ on each read.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public class TaskCommentEndpoints
    {
        public static string Create => $"{Configuration.APIUri}/api/TaskComment/Create";

        public static string DeleteById => $"{Configuration.APIUri}/api/TaskComment/DeleteById";

        public static string GetByTaskId => $"{Configuration.APIUri}/api/TaskComment/GetByTaskId";
    }
}
