/*
 * URLs for subtask actions under /api/Subtask/, each rebuilt from AppConfigurations.APIUri on
 * every read.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public class SubtaskEndpoints
    {
        public static string Create => $"{Configuration.APIUri}/api/Subtask/Create";

        public static string DeleteById => $"{Configuration.APIUri}/api/Subtask/DeleteById";

        public static string GetByTaskId => $"{Configuration.APIUri}/api/Subtask/GetByTaskId";

        public static string Update => $"{Configuration.APIUri}/api/Subtask/Update";

        /// <summary>
        /// Setting the finish date uses a route of its own, apart from the general Update.
        /// </summary>
        public static string UpdateFinishDate => $"{Configuration.APIUri}/api/Subtask/UpdateFinishDate";
    }
}
