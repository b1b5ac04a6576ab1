/*
 * URL of the task history query by task ID, rebuilt from AppConfigurations.APIUri on each read.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public static class TaskHistoryEndpoints
    {
        public static string GetByTaskId => $"{Configuration.APIUri}/api/TaskHistory/GetByTaskId";
    }
}
