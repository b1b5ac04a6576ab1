/*
 * URLs for creating, reading, updating and deleting RecurrenceToTask records under
 * /api/RecurrenceToTask/, rebuilt from AppConfigurations.APIUri on each read.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public class RecurrenceToTaskEndpoints
    {
        public static string Create => $"{Configuration.APIUri}/api/RecurrenceToTask/Create";

        public static string DeleteById => $"{Configuration.APIUri}/api/RecurrenceToTask/DeleteById";

        /// <summary>
        /// GetById builds the GetByTaskId route.
        /// </summary>
        public static string GetById => $"{Configuration.APIUri}/api/RecurrenceToTask/GetByTaskId";

        public static string Update => $"{Configuration.APIUri}/api/RecurrenceToTask/Update";
    }
}
