/*
 * Payload of UpdateTaskIndicatorEvent: names a task with its project and portfolio ids, the
 * AdditionalTaskData involved, and an IsIncrease flag.
 */
using Domain.Entities;
using Domain.Enums;

namespace Application.MobileApp.Events
{
    public class UpdateTaskIndicatorDTO
    {
        public AdditionalTaskData AdditionalTaskData { get; set; }
        public bool IsIncrease { get; set; }
        public string ProjectId { get; set; }
        public string PortfolioId { get; set; }
        public string TaskId { get; set; }

        /// <summary>
        /// Arguments come in the order data, flag, project id, portfolio id, task id; the three
        /// string ids are easy to swap.
        /// </summary>
        public UpdateTaskIndicatorDTO(AdditionalTaskData additionataskData, bool isIncrease, string projectId, string portfolioId,
            string taskId)
        {
            AdditionalTaskData = additionataskData;
            IsIncrease = isIncrease;
            ProjectId = projectId;
            PortfolioId = portfolioId;
            TaskId = taskId;
        }
    }
}
